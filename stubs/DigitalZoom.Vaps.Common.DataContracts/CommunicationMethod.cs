// Stands in for the video-analytics agents' (VAP) common data contracts: the communication method
// with which an agent reaches a VMS. 014 stores its value as the VMS work mode.
namespace DigitalZoom.Vaps.Common.DataContracts.V4
{
    public enum CommunicationMethod
    {
        RTSP,
        SecureRTSP,
        HTTPS
    }
}
