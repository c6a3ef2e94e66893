/*
 * Receives Appodeal banner callbacks and logs them. A successful load sets the shared
 * AdMobManager.adsLoaded flag, which drives the layout shift in AdMobManager.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdCallbackListener : IBannerAdListener
{
    public void onBannerClicked()
    { }
    public void onBannerFailedToLoad()
    {
        Debug.Log("Banner failed to load.");
    }
    public void onBannerLoaded()
    {
        Debug.Log("Banner loaded");
        AdMobManager.adsLoaded = true;
    }
    public void onBannerShown()
    {
        Debug.Log("Banner shown");
    }
}
