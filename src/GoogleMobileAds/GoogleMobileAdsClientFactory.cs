using OD = GoogleMobileAds.Api;
using OCo = GoogleMobileAds.Common;
namespace GoogleMobileAds {
    /// <summary>
    /// Always returns the Android banner and interstitial clients; no platform check is made here.
    /// </summary>
    class GoogleMobileAdsClientFactory {
        internal static OCo.IGoogleMobileAdsBannerClient GetGoogleMobileAdsBannerClient(OCo.IAdListener listener) {
            return new GoogleMobileAds.Android.AndroidBannerClient(listener);
        }
        internal static OCo.IGoogleMobileAdsInterstitialClient GetGoogleMobileAdsInterstitialClient(OCo.IAdListener listener) {
            return new GoogleMobileAds.Android.AndroidInterstitialClient(listener);
        }
    }
}
