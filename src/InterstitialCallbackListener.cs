/*
 * Receives Appodeal interstitial callbacks. Load, load failure and show are logged to the Unity
 * console; click and close do nothing.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class InterstitialCallbackListener : IInterstitialAdListener
{
    public void onInterstitialClicked()
    { }
    public void onInterstitialClosed()
    { }
    public void onInterstitialFailedToLoad()
    {
        Debug.Log("Interstitial failed to load");
    }
    public void onInterstitialLoaded()
    {
        Debug.Log("Interstitial loaded");
    }
    public void onInterstitialShown()
    {
        Debug.Log("Interstitial shown");
    }
}
