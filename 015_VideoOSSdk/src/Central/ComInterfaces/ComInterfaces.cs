/*
 * Declares the IDispatch interfaces through which COM clients see Central. ICentralEvents is the
 * event source, and its four methods carry fixed DispIds. The other interfaces expose the objects
 * those events pass: system status, camera statistics, device events and devices. Each interface
 * has a fixed Guid, which COM treats as its identity.
 */
using System;
using System.Runtime.InteropServices;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.Central.ComInterfaces
{
	/// <summary>
	/// The events Central raises to COM clients.
	/// </summary>
	[ComVisible(true)]
	[Guid("4D4B801E-DF34-4D5C-A06B-BB5D1C775569")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ICentralEvents
	{
		/// <summary>
		/// DispIds 1 to 4 are the numbers an event sink can be called on, so changing them changes
		/// what a client bound by number receives.
		/// </summary>
		[DispId(1)] void ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e);
		[DispId(2)] void SystemStatusUpdated(object sender, Central.SystemStatusEventArgs e);
		[DispId(3)] void CameraStatisticsUpdated(object sender, Central.CameraStatisticsEventArgs e);
		[DispId(4)] void DeviceEvent(object sender, Central.DeviceEventArgs e);
	}

	[ComVisible(true)]
	[Guid("C7B9D933-5E28-4195-A5C5-DF163A2F07CA")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISystemStatusEventArgs
	{
		Central.SystemStatus SystemStatus { get; }
	}

	[ComVisible(true)]
	[Guid("2CFAD2A0-DA0E-4ED8-AD98-714BCD8672B4")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ICameraStatisticsEventArgs
	{
		Central.CameraStatistics CameraStatistics { get; }
	}

	[ComVisible(true)]
	[Guid("3CA8A3F5-9C98-4E2A-AB43-324CFE178811")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ICameraStatistics
	{
		DateTime SpawnTime { get; }
		string Id { get; }
		string guid { get; }
		string Name { get; }
		string Codec { get; }
		int Width { get; }
		int Height { get; }
		double FPS { get; }
		double ReceivedKBytes { get; }
		int TotalFrames { get; }
		int MotionDetection { get; }
		int NotResponceNumber { get; }
		/// <summary>
		/// Active, Connecting and Running are exposed to COM as strings, not as booleans.
		/// </summary>
		string Active { get; }
		string Connecting { get; }
		string Running { get; }
	}

	[ComVisible(true)]
	[Guid("A5F7975F-15F0-4822-9CB6-BCDA94D8863C")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDeviceEventArgs
	{
		DateTime Time { get; }
		/// <summary>
		/// Device and Status are Central types, not the SystemInformation device classes.
		/// </summary>
		Central.CentralDevice Device { get; }
		Central.DeviceStatus Status { get; }
	}

	[ComVisible(true)]
	[Guid("B472BB2C-3979-48BA-B686-51690E27A304")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ICentralDevice
	{
		string guid { get; }
		string Name { get; }
		string Id { get; }
		Central.DeviceType DeviceType { get; }
	}
}
