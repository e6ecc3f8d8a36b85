/*
 * Native ad kinds that can be requested; custom templates are the only kind.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }
}
