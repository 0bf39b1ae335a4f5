using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-specific interstitial implementation. Load outcome arrives via OnAdLoaded or
    /// OnAdFailedToLoad, and IsLoaded lets callers check readiness before calling ShowInterstitial.
    /// </summary>
    public interface IInterstitialClient
    {
        // Raised when an ad is loaded into the interstitial
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad Failed to load into the interstitial
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when an ad opens an overlay that covers the screen.
        event EventHandler<EventArgs> OnAdOpening;

        // Raised when the interstitial Ad is closed.
        event EventHandler<EventArgs> OnAdClosed;

        // Raised when the ad Clicked an application is launched.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates an InterstitialAd.
        void CreateInterstitialAd(string adUnitId);

        // Starts loading an interstitial ad.
        void LoadAd(AdRequest request);

        // Checks to see if interstitial is loaded and ready to be shown.
        bool IsLoaded();

        // Shows the interstitial on the screen.
        void ShowInterstitial();

        // Destroys the interstitial ad.
        void DestroyInterstitial();
    }
}
