namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Skippable video ad listener interface.
    /// </summary>
    public interface ISkippableVideoAdListener
    {
        /// <summary>
        /// Callback handling successful skippable video ad loading.
        /// </summary>
        void onSkippableVideoLoaded();

        /// <summary>
        /// Callback handling failed skippable video ad loading.
        /// </summary>
        void onSkippableVideoFailedToLoad();

        /// <summary>
        /// Callback handling skippable video ad showing.
        /// </summary>
        void onSkippableVideoShown();

        /// <summary>
        /// Callback handling skippable video ad showing finished.
        /// </summary>
        void onSkippableVideoFinished();

        /// <summary>
        /// Callback handling skippable video ad closing.
        /// </summary>
        void onSkippableVideoClosed();
    }
}
