namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Non-skippable video ad listener interface.
    /// </summary>
    public interface INonSkippableVideoAdListener
    {
        /// <summary>
        /// Callback handling successful non-skippable video ad loading.
        /// </summary>
        void onNonSkippableVideoLoaded();

        /// <summary>
        /// Callback handling failed non-skippable video ad loading.
        /// </summary>
        void onNonSkippableVideoFailedToLoad();

        /// <summary>
        /// Callback handling non-skippable video ad showing.
        /// </summary>
        void onNonSkippableVideoShown();

        /// <summary>
        /// Callback handling non-skippable video ad showing finished.
        /// </summary>
        void onNonSkippableVideoFinished();

        /// <summary>
        /// Callback handling non-skippable video ad closing.
        /// </summary>
        void onNonSkippableVideoClosed();
    }
}
