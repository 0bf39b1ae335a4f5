/*
 * Holds one native ad kind, CustomTemplate, which is therefore also its default value.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate,
    }
}
