using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Mirrors IBannerClient member for member, for native express ad views. LoadAd returns
    /// nothing, so load results arrive only through the events.
    /// </summary>
    public interface INativeExpressAdClient
    {
        // Raised when an ad is loaded into the banner view.
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad fails to load into the banner view.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when a banner ad is Clicked.
        event EventHandler<EventArgs> OnAdOpening;

        // Raised when the user is about to return to the application after Clicking on an ad.
        event EventHandler<EventArgs> OnAdClosed;

        // Raised when the ad Clicked an application is launched.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Create a banner ad with the given AdSize and position.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

        // Create a banner ad with the given AdSize and x, y coordinates.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

        // Starts loading a banner ad.
        void LoadAd(AdRequest request);

        // Shows BannerView
        void ShowNativeExpressAdView();

        // Hide the BannerView from the screen.
        void HideNativeExpressAdView();

        // Destroy the banner view.
        void DestroyNativeExpressAdView();
    }
}
