/*
 * Declares the COM contract, reached through IDispatch, for a central connection. Callers connect
 * with an address and credentials, then read the state, liveness interval and devices, set the
 * system-info update interval, request camera statistics, and close.
 */
using System;
using System.Runtime.InteropServices;
using VideoOS.Sdk.Central;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.Central.ComInterfaces
{
	/// <summary>
	/// Changing this Guid stops already-registered COM clients from finding the interface.
	/// </summary>
	[ComVisible(true)]
	[Guid("8F6AC7D0-AA17-44ff-8369-24f59f21b17c")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ICentral
	{
		int AliveInterval
		{ get; }

		void Close();

		bool Connect(string serverAddress, string userName, string password);

		ConnectStates ConnectionState
		{
			get;
		}


		CentralDeviceCollection Devices
		{ get; }

		bool IsConnected { get; }

		int SystemInfoUpdateInterval{ get; set;}
	

		void RequestCameraStatistics(string guid, string Reset);
		void RequestCameraStatisticsList(string Reset);

	}
}
