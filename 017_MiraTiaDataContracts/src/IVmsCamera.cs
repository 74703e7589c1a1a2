/*
 * Model contract for one camera found on a VMS server. It covers the server name and host, camera
 * id, stream, network and device details, thumbnail data, sensor assignment, agent and site.
 */
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    public interface IVmsCamera : IMiraTiaModel
    {

        string VmsServerName { get; set; }
        string VmsServerHost { get; set; }

        uint VmsId { get; set; }
        bool IsMarked { get; set; }
        bool IsVisible { get; set; }
        uint CameraId { get; set; }
        string SourceStreamInfo { get; set; }
        string IP { get; set; }
        string ModelName { get; set; }
        string Vendor { get; set; }
        string Firmware { get; set; }

        /// <summary>
        /// Thumbnail has no setter while ThumbnailSource has one, so the exposed thumbnail comes
        /// from the implementation.
        /// </summary>
        byte[] Thumbnail { get; }
        byte[] ThumbnailSource { get; set; }

        void ResetSettings();
        bool Assigned { get; set; }
        uint AssignedSensorId { get; set; }
        string AgentName { get; set; }
        CommonEnums.VmsAgentType AgentType { get; set; }
        bool FailedToGetThumb { get; set; }
        bool TooManyThumbs { get; set; }
        uint SiteId { get; set; }
        string SiteName { get; }
    }
}
