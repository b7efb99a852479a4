// Stand-in of the rest of the ad plugin that src/ calls. No ad network is reached: the Android
// banner client "loads" a blank banner at once and prints a line when it is shown or hidden.
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>
    /// A banner drawn by the platform's client, made by the plugin's client factory.
    /// </summary>
    public class BannerView : IAdListener
    {
        private IGoogleMobileAdsBannerClient client;
        public event EventHandler<EventArgs> AdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            client = GoogleMobileAdsClientFactory.GetGoogleMobileAdsBannerClient(this);
            client.CreateBannerView(adUnitId, adSize, position);
        }

        public void LoadAd(AdRequest request)
        {
            client.LoadAd(request);
        }
        public void Show()
        {
            client.ShowBannerView();
        }
        public void Hide()
        {
            client.HideBannerView();
        }

        void IAdListener.FireAdLoaded()
        {
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace GoogleMobileAds.Common
{
    interface IAdListener
    {
        void FireAdLoaded();
    }

    interface IGoogleMobileAdsInterstitialClient
    {
    }
}

namespace GoogleMobileAds.Android
{
    public class AndroidBannerClient : IGoogleMobileAdsBannerClient
    {
        public static bool shown;
        public static int requests;
        private IAdListener listener;

        internal AndroidBannerClient(IAdListener listener)
        {
            this.listener = listener;
        }

        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }
        public void LoadAd(AdRequest request)
        {
            requests++;
            // A loaded banner is shown at once, as on the device.
            ShowBannerView();
            listener.FireAdLoaded();
        }
        public void ShowBannerView()
        {
            shown = true;
            Console.WriteLine("[banner shown]");
        }
        public void HideBannerView()
        {
            shown = false;
            Console.WriteLine("[banner hidden]");
        }
        public void DestroyBannerView()
        {
        }
    }

    public class AndroidInterstitialClient : IGoogleMobileAdsInterstitialClient
    {
        internal AndroidInterstitialClient(IAdListener listener)
        {
        }
    }
}
