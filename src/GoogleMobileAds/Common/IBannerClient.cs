using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-specific banner implementation. LoadAd returns nothing, so success or failure is
    /// known only through OnAdLoaded or OnAdFailedToLoad. Two overloads place the view by preset
    /// region or by pixel coordinates.
    /// </summary>
    public interface IBannerClient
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
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Create a banner ad with the given AdSize and x, y coordinates.
        void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

        // Starts loading a banner ad.
        void LoadAd(AdRequest request);

        // Shows BannerView
        void ShowBannerView();

        // Hide the BannerView from the screen.
        void HideBannerView();

        // Destroy the banner view.
        void DestroyBannerView();
    }
}
