using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// Client API for Google Mobile Ads.
    interface IGoogleMobileAdsBannerClient
    {
        /// Creates a banner view.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// Loads an ad on the banner view.
        void LoadAd(AdRequest request);

        /// Displays the banner ad.
        void ShowBannerView();

        /// Hides the banner ad.
        void HideBannerView();

        /// Destroys the banner ad.
        void DestroyBannerView();
    }
    /// <summary>
    /// Fire-prefixed counterparts of IInAppPurchaseHandler's two methods, taking the same arguments
    /// and returning the same types.
    /// </summary>
    interface IInAppPurchaseListener {
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);
        bool FireIsValidPurchase(string sku);
    }
}
