namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Permission granted listener interface.
    /// </summary>
    public interface IPermissionGrantedListener
    {
        /// <summary>
        /// Callback handling WRITE_EXTERNAL_STORAGE permission result.
        /// </summary>
        /// <param name="result">Result code.</param>
        void writeExternalStorageResponse(int result);

        /// <summary>
        /// Callback handling ACCESS_COARSE_LOCATION permission result.
        /// </summary>
        /// <param name="result">Result code.</param>
        void accessCoarseLocationResponse(int result);
    }
}
