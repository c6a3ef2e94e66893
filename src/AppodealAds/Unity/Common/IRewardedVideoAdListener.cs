namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Rewarded video ad listener interface.
    /// </summary>
    public interface IRewardedVideoAdListener
    {
        /// <summary>
        /// Callback handling successful rewarded video ad loading.
        /// </summary>
        void onRewardedVideoLoaded();

        /// <summary>
        /// Callback handling failed rewarded video ad loading.
        /// </summary>
        void onRewardedVideoFailedToLoad();

        /// <summary>
        /// Callback handling rewarded video ad showing.
        /// </summary>
        void onRewardedVideoShown();

        /// <summary>
        /// Callback handling rewarded video ad showing finished.
        /// </summary>
        void onRewardedVideoFinished(int amount, string name);

        /// <summary>
        /// Callback handling rewarded video ad closing.
        /// </summary>
        void onRewardedVideoClosed();
    }
}
