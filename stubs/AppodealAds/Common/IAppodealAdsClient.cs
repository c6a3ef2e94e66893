/*
 * Stand-in for the ad network SDK's client contract: the calls that the Appodeal API passes on.
 */
namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient
    {
        void initialize(string appKey, int adTypes);
        bool isLoaded(int adTypes);
        bool show(int adTypes);
        void hide(int adTypes);
        void setInterstitialCallbacks(IInterstitialAdListener listener);
        void setBannerCallbacks(IBannerAdListener listener);
        void disableLocationPermissionCheck();
    }
}
