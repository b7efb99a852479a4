/*
 * A handler checks whether a SKU is a valid purchase and receives each finished result, which
 * exposes a product ID and a FinishPurchase call.
 */
namespace GoogleMobileAds.Api {
    public interface IInAppPurchaseHandler {
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);
        bool IsValidPurchase(string sku);
        string AndroidPublicKey { get; }
    }
    public interface IInAppPurchaseResult {
        void FinishPurchase();
        string ProductId { get; }
    }
}
