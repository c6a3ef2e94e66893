namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Interstitial ad listener interface.
    /// </summary>
    public interface IInterstitialAdListener
    {
        /// <summary>
        /// Callback handling success interstitial ad loading.
        /// </summary>
        void onInterstitialLoaded();

        /// <summary>
        /// Callback handling failed interstitial ad loading.
        /// </summary>
        void onInterstitialFailedToLoad();

        /// <summary>
        /// Callback handling interstitial ad showing.
        /// </summary>
        void onInterstitialShown();

        /// <summary>
        /// Callback handling interstitial ad closing.
        /// </summary>
        void onInterstitialClosed();

        /// <summary>
        /// Callback handling interstitial ad click.
        /// </summary>
        void onInterstitialClicked();
    }
}
