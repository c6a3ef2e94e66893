namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Banner ad listener interface.
    /// </summary>
    public interface IBannerAdListener
    {
        /// <summary>
        /// Callback handling success banner ad loading.
        /// </summary>
        void onBannerLoaded();

        /// <summary>
        /// Callback handling failed banner ad loading.
        /// </summary>
        void onBannerFailedToLoad();

        /// <summary>
        /// Callback handling banner ad showing.
        /// </summary>
        void onBannerShown();

        /// <summary>
        /// Callback handling banner ad click.
        /// </summary>
        void onBannerClicked();
    }
}
