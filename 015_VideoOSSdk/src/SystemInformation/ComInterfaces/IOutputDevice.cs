using System;
using System.Runtime.InteropServices;

using VideoOS.Sdk;
using VideoOS.Sdk.SystemInformation.RecorderServices;
namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// This interface is the interface for the <see cref="OutputDevice"/> class. 
    /// </summary>
    [ComVisible(true), Guid("F7FDC466-34ED-4910-9531-BFA510F5AA95"), 
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutputDevice
    {
        /// <summary>
        /// Returns the Id for this OutputDevice.
        /// </summary>
        string Id { get; }
        /// <summary>
        /// Returns the full name of the OutputDevice. The full name is composed like follows: [hostname].[OutputDevice].[OutputDeviceName]. 
        /// </summary>
        string FullName { get; }
        /// <summary>
        /// Returns the name of the OutputDevice
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Returns the Recorder object for this OutputDevice's Recorder or null, if not appropriate (for example if the OutputDevice belongs to a SystemInfo).
        /// </summary>
        Recorder Recorder { get; }
        /// <summary>
        /// Returns the hostname, where the output device resides (either Master or Slave Recorder).
        /// </summary>
        string HostName { get; }
        /// <summary>
        /// Returns the port, which the output device resides on (on the hostname either Master or Slave Recorder).
        /// </summary>
        int Port { get; }

        /// <summary>
        /// Activates the output.
        /// </summary>
        void OutputActivate();

        /// <summary>
        /// Deactivates the output.
        /// </summary>
        void OutputDeactivate();

        /// <summary>
        /// Gets the state of the output.
        /// </summary>
        /// <returns>The <see cref="IOState"/>.</returns>
        IOState OutputGetState();

        /// <summary>
        /// Triggers an output. Will cause the output to be activated and deactivated after a given duration.
        /// </summary>
        /// <param name="duration">The duration of the activation in milli seconds.</param>
        void OutputTrigger(int duration);
    }
}
