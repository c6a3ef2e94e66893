/*
 * Stand-in for the ad network SDK's API: each call goes to the client that
 * AppodealAdsClientFactory makes.
 */
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER_BOTTOM = 4;

        private static IAppodealAdsClient client;

        private static IAppodealAdsClient getInstance()
        {
            if (client == null)
                client = AppodealAdsClientFactory.GetAppodealAdsClient();
            return client;
        }

        public static void initialize(string appKey, int adTypes) { getInstance().initialize(appKey, adTypes); }
        public static bool isLoaded(int adTypes) { return getInstance().isLoaded(adTypes); }
        public static bool show(int adTypes) { return getInstance().show(adTypes); }
        public static void hide(int adTypes) { getInstance().hide(adTypes); }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { getInstance().setInterstitialCallbacks(listener); }
        public static void setBannerCallbacks(IBannerAdListener listener) { getInstance().setBannerCallbacks(listener); }
        public static void disableLocationPermissionCheck() { getInstance().disableLocationPermissionCheck(); }
    }
}
