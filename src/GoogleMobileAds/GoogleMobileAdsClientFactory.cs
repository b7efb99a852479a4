/*
 * Creates the banner and interstitial ad clients, passing each one the caller's listener; both
 * methods always build the Android implementations, whatever the platform.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds {
    class GoogleMobileAdsClientFactory {
        internal static IGoogleMobileAdsBannerClient GetGoogleMobileAdsBannerClient(IAdListener listener) {
            return new GoogleMobileAds.Android.AndroidBannerClient(listener);
        }
        internal static IGoogleMobileAdsInterstitialClient GetGoogleMobileAdsInterstitialClient(IAdListener listener) {
            return new GoogleMobileAds.Android.AndroidInterstitialClient(listener);
        }
    }
}
