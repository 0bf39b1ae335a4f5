namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform hook that takes the app id for ads setup.
    /// </summary>
    public interface IMobileAdsClient
    {
        // Initializes the Google mobile ads.
        void Initialize(string appId);
    }
}
