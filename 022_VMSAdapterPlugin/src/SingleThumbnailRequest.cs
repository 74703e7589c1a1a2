/*
 * Carries one thumbnail query: the VMS by numeric id, the camera, and the query details.
 */
using BaseVideoPlugin;

namespace VMSAdapterPlugin
{
    internal class SingleThumbnailRequest
    {
        public int VmsId { get; set; }

        public string CameraId { get; set; }

        public ThumbnailQueryInfo ThumbnailInfo { get; set; }

    }
}
