/*
 * Wraps a microphone as a Device, built from its systeminfo.xml element or from the
 * configuration's microphone and recorder entries; every behaviour comes from Device.
 */
using System.Xml;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// A microphone of the system.
    /// </summary>
    public class AudioDevice : Device
    {
        internal AudioDevice(SystemInfo systemInfo, XmlElement node)
            : base(systemInfo, node)
        {
        }

        internal AudioDevice(SystemInfo systemInfo, MicrophoneInfo microphoneInfo, RecorderInfo recorderInfo)
            : base(systemInfo, microphoneInfo, recorderInfo)
        {
        }
    }
}
