/*
 * Shows one smart banner at the top of the screen, using the Google Mobile Ads library. Update
 * sends an ad request once the reload time has passed. Each ad that loads is shown if the banner
 * is marked visible. ShowAd also schedules the next request 32 seconds of unscaled time later.
 * HideAd only hides the banner and leaves any scheduled request in place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class Ads : MonoBehaviour
{
    private BannerView view;
    private AdRequest request;
    private float nextLoad;

    private bool visible = true;
    private bool loadedButNotShown = true;
    /// <summary>
    /// Starts true with nextLoad at 0, so the first Update requests an ad straight away.
    /// </summary>
    private bool allowNextLoad = true;

    private void Awake()
    {
        view = new BannerView("ca-app-pub-0000000000000000/0000000000", AdSize.SmartBanner, AdPosition.Top);
        view.AdLoaded += OnLoadAd;
    }
    private void Update()
    {
        if (allowNextLoad && nextLoad <= Time.unscaledTime)
        {
            // Cleared before the request, so only one load is in flight until ShowAd sets it
            // again.
            allowNextLoad = false;
            RequestAd();
        }
    }
    /// <summary>
    /// visible is cleared first because ShowAd acts only when it is false; this shows the fresh ad
    /// and restarts the 32-second timer. An ad that loads while the banner is hidden stays hidden,
    /// and no further request is scheduled.
    /// </summary>
    private void OnLoadAd(object sender, EventArgs args)
    {
        loadedButNotShown = true;
        if (visible)
        {
            visible = false;
            ShowAd();
        }
        else
        {
            view.Hide();
        }
    }

    public void RequestAd()
    {
        request = new AdRequest.Builder().Build();
        view.LoadAd(request);
    }
    public void ShowAd()
    {
        if (!visible)
        {
            visible = true;
            loadedButNotShown = false;
            nextLoad = Time.unscaledTime + 32;
            allowNextLoad = true;
            view.Show();
        }
    }
    public void HideAd()
    {
        if (visible)
        {
            visible = false;
            view.Hide();
        }
    }
}
