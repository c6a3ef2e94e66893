/*
 * Stand-in for the ad network SDK's Android client. It reaches no ad network: the ad types named
 * in initialize count as loaded, show shows a loaded one and tells the listener, hide hides the
 * banner. Each call is logged.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : IAppodealAdsClient
    {
        private int loaded;
        private IInterstitialAdListener interstitialListener;
        private IBannerAdListener bannerListener;

        public void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal: initialize " + adTypes);
            loaded |= adTypes;
        }

        public bool isLoaded(int adTypes)
        {
            return (loaded & adTypes) == adTypes;
        }

        public bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
                return false;
            Debug.Log("Appodeal: shown " + adTypes);
            if ((adTypes & Appodeal.INTERSTITIAL) != 0 && interstitialListener != null)
                interstitialListener.onInterstitialShown();
            if ((adTypes & Appodeal.BANNER_BOTTOM) != 0 && bannerListener != null)
                bannerListener.onBannerShown();
            return true;
        }

        public void hide(int adTypes)
        {
            Debug.Log("Appodeal: hidden " + adTypes);
        }

        public void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }

        public void setBannerCallbacks(IBannerAdListener listener)
        {
            bannerListener = listener;
        }

        public void disableLocationPermissionCheck()
        {
            Debug.Log("Appodeal: location permission check disabled");
        }
    }
}
