/*
 * Hands a failure handler the very query object that failed, not a copy, fixed at construction.
 */
namespace BaseVideoPlugin
{     
    public class FaildGettingEventThumbnailArgs
    {
        public ThumbnailQueryInfo FailedEventThumbnail { get; private set; }
        public FaildGettingEventThumbnailArgs(ThumbnailQueryInfo failed)
        {
            FailedEventThumbnail = failed;
        }
    }     
}
