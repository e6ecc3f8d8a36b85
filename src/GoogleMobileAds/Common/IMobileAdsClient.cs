/*
 * Contract for starting the ads service with an app id and setting app audio and iOS background
 * pausing.
 */
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
