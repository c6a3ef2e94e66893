/*
 * Supplies the Appodeal client; every call returns a new Android client, with no platform check.
 */
using AppodealAds.Unity.Common;
using AppodealAds.Unity.Android;
using UnityEngine;

namespace AppodealAds.Unity
{
    class AppodealAdsClientFactory
    {
        internal static IAppodealAdsClient GetAppodealAdsClient()
        {
            return new AndroidAppodealClient ();
        }
    }
}
