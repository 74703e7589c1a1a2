using System.Xml;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// A speaker of the system, reached for talk-back at its recorder's host and port.
    /// </summary>
    public class SpeakerDevice : Device, ComInterfaces.ISpeakerDevice
    {
        internal SpeakerDevice(SystemInfo systemInfo, XmlElement node)
            : base(systemInfo, node)
        {
        }

        internal SpeakerDevice(SystemInfo systemInfo, SpeakerInfo speakerInfo, RecorderInfo recorderInfo)
            : base(systemInfo, speakerInfo, recorderInfo)
        {
        }
    }
}
