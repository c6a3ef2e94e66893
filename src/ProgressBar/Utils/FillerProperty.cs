/*
 * The width range of a progress bar's filler.
 */
namespace ProgressBar.Utils
{
    public class FillerProperty
    {
        public float MinWidth { get; private set; }
        public float MaxWidth { get; private set; }

        public FillerProperty(float minWidth, float maxWidth)
        {
            MinWidth = minWidth;
            MaxWidth = maxWidth;
        }
    }
}
