using System;
using System.Runtime.InteropServices;

using VideoOS.Sdk;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	/// <summary>
	/// This interface is the interface to the SDK developer for the SpeakerDevice class.  
	/// </summary>
    [ComVisible(true), 
    Guid("4015F694-B318-4a4c-B29B-D9E44917D651"), 
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISpeakerDevice
	{
		/// <summary>
		/// Readonly: Returns the Id for this speaker device.
		/// </summary>
		string Id { get;}

		/// <summary>
		/// Readonly: Returns the full name of the speaker device. The full name is composed like follows: [hostname].[speakerDevice].[speakerName]. 
		/// </summary>
		string FullName { get;}

		/// <summary>
		/// Readonly: Returns the name of the speaker device.
		/// </summary>
		string Name { get;}

		/// <summary>
		/// Readonly: Returns the Recorder object for this SpeakerDevice's Recorder or null, if not appropriate (for example if the SpeakerDevice belongs to a SystemInfo).
		/// </summary>
		Recorder Recorder {get;}

		/// <summary>
		/// Readonly: Returns the hostname, where the device resides (Master or Slave Recorder).
		/// </summary>
		string HostName { get;}

		/// <summary>
		/// Readonly: Returns the port, which the device resides on (on either Master or Slave Recorder hostname).
		/// </summary>
		int Port { get;}
	}
}
