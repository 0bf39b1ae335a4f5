using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-specific ad loader. Results arrive only through the events, since LoadAd returns
    /// nothing.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Raised when an ad loader fails to load an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when a CustomNativeTemplateAd is loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Starts loading an ad.
        void LoadAd(AdRequest request);
    }
}
