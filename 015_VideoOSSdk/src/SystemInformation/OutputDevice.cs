using System.Xml;
using VideoOS.Common.Proxy.Server;
using VideoOS.Sdk.SystemInformation.RecorderServices;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// An output of the system, switched through its recorder.
    /// </summary>
    public class OutputDevice : Device, ComInterfaces.IOutputDevice
    {
        internal OutputDevice(SystemInfo systemInfo, XmlElement node)
            : base(systemInfo, node)
        {
        }

        internal OutputDevice(SystemInfo systemInfo, OutputInfo outputInfo, RecorderInfo recorderInfo)
            : base(systemInfo, outputInfo, recorderInfo)
        {
        }

        /// <summary>
        /// Activates the output.
        /// </summary>
        public void OutputActivate()
        {
            Recorder.OutputActivate(Id);
        }

        /// <summary>
        /// Deactivates the output.
        /// </summary>
        public void OutputDeactivate()
        {
            Recorder.OutputDeactive(Id);
        }

        /// <summary>
        /// Gets the state of the output.
        /// </summary>
        public IOState OutputGetState()
        {
            return Recorder.OutputGetState(Id);
        }

        /// <summary>
        /// Activates the output for duration milliseconds.
        /// </summary>
        public void OutputTrigger(int duration)
        {
            Recorder.OuputTrigger(Id, duration);
        }
    }
}
