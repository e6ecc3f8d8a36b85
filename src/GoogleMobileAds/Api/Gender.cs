/*
 * Gender values an ad request can carry; Unknown is first, so it is the default.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
