using System;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// This interface is the interface for the <see cref="Recorder"/> class.
    /// </summary>
    [Guid("3A96388D-5EAC-40f1-9EF9-1A8C0AFC1375")]
    [ComVisible(true)]
    [InterfaceType( ComInterfaceType.InterfaceIsIDispatch )]
    public interface IRecorder
    {
        /// <summary>
        /// Gets the name for the Recorder.
        /// </summary>
		string Name { get; }

        /// <summary>
		/// Gets the id of the Recorder.
        /// </summary>
        string Id { get; }

        /// <summary>
		/// Gets a value indicating whether the Recorder is a master Recorder.
        /// </summary>
		bool IsMaster { get;}

        /// <summary>
        /// Gets the hostname for the Recorder.
        /// </summary>
		string HostName { get; }

        /// <summary>
        /// Gets the port for the Recorder.
        /// </summary>
		int Port { get; }

        /// <summary>
        /// Gets the collection of cameras for the Recorder.
        /// </summary>
        CameraCollection Cameras { get; }

        /// <summary>
        /// Gets the collection of AudioDevices for the Recorder.
        /// </summary>
        AudioDeviceCollection AudioDevices { get; }

        /// <summary>
        /// Gets the collection of events for the Recorder.
        /// </summary>
		XpeEventCollection Events { get; }

        /// <summary>
        /// Gets a collection of OutputDevices for the Recorder.
        /// </summary>
        OutputDeviceCollection OutputDevices { get; }

        /// <summary>
        /// Gets a collection of MatrixMonitors for the Recorder.
        /// </summary>
        MatrixMonitorCollection MatrixMonitors { get; }
    }
}
