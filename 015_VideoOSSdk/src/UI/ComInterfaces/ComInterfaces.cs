using System;
using System.Runtime.InteropServices;

using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.UI.ComInterfaces
{		
	// ------------- IVideoViewControl ---------------- //
	/// <summary>
	/// Video View Control COM Interface for Visual Basic and similar
	/// </summary>
	[Guid("184CFC73-AD2E-41e3-AF69-922643BC0B64")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]	
	public interface IVideoViewControl
	{
		/// <summary>
		/// Connect to a Mobile Server
		/// </summary>
		/// <param name="serverAddress">Server IP address</param>
		/// <param name="userName">username</param>
		/// <param name="password">password</param>
		/// <returns>true if successful</returns>
		bool Connect(
			string serverAddress,
			string userName,
			string password);
		
		/// <summary>
		/// Connect to 'last connected server'
		/// </summary>
		/// <returns>true if successful</returns>
		bool Connect();

		/// <summary>
		/// Disconnect from current Mobile Server
		/// </summary>
		void Disconnect();
		
		/// <summary>
		/// Getting and setting the time displayed in the Video View Control
		/// An exception will be thrown if no server, no camera etc.
		/// </summary>
		DateTime Time
		{
			// Over this IDispatch interface the value crosses COM as an automation DATE, not as
			// .NET ticks, so scripting clients see local wall-clock time with no time zone
			// attached. Precision finer than a millisecond may be lost on the way. Any exception
			// thrown here, for example when no server or camera is set, reaches a COM caller as a
			// failed call or a script error rather than as a .NET exception.
			get;
			// Setting the time from a script goes through the same DATE conversion, so a value
			// written and then read back may differ in its smallest fraction. Callers should
			// compare times with a tolerance, not for exact equality. The setter can fail for the
			// same reasons as the getter, so a client should check IsConnected and choose a camera
			// before assigning a time.
			set;
		}

		/// <summary>
		/// Check current connection status
		/// </summary>
		bool IsConnected {get;}

		/// <summary>
		/// Gets Mobile Server configuration information
		/// </summary>
		VideoOS.Sdk.SystemInformation.SystemInfo SystemInfo {get;}

		/// <summary>
		/// Display videostream from a specific camera at first available time after specified time
		/// </summary>
		/// <param name="cameraId">Camera ID to display</param>
		/// <param name="time">Time for displaying video</param>
		void Play(string cameraId, DateTime time);		
						
		/// <summary>
		/// Display videostream from a set of specific cameras
		/// Note: This function is usable from C# and C++, but not Visual Basic based languages because of incompatability
		/// for Visual Basic reasons.
		/// Use Play(string[] cameraIds, DateTime time) instead.
		/// </summary>
		/// <param name="cameras">Cameras to display</param>
		/// <param name="time">Time for displaying video</param>
		[ComVisible(false)]
		void Play(Camera[] cameras, DateTime time);

		/// <summary>
		/// Display videostream from a set of specific cameras
		/// </summary>
		/// <param name="cameraIds">Camera IDs to display</param>
		/// <param name="time">Time for displaying video</param>
		[ComVisible(false)]
		void Play(string[] cameraIds, DateTime time);
	}

	// -------------- IPlaybackTimeControlEvents Interface ------------- //
	/// <summary>
	/// The COM Event interface definition for the PlaybackTimeControl COM event interface
	/// </summary>
	[Guid("C633FA2D-2541-4599-BF8B-5CCFDA14A897")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IPlaybackTimeControlEvents
	{
		/// <summary>
		/// A change time event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[DispId(1)]
		void ChangeTime(object sender, ChangeTimeEventArgs e);
		/// <summary>
		/// A first image event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[DispId(2)]
		void FirstImage(object sender, EventArgs e);
		/// <summary>
		/// A Previous event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[DispId(3)]
		void PreviousSequence(object sender, EventArgs e);
		/// <summary>
		/// A Previous video image event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[DispId(4)]
		void PreviousImage(object sender, EventArgs e);
		/// <summary>
		/// A next image event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[DispId(5)]
		void NextImage(object sender, EventArgs e);
		/// <summary>
		/// A Next event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[DispId(6)]
		void NextSequence(object sender, EventArgs e);
		/// <summary>
		/// A Latest image event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[DispId(7)]
		void LatestImage(object sender, EventArgs e);
		/// <summary>
		/// A new command
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[DispId(8)]
		void PlaybackCommand(object sender, PlaybackCommandEventArgs e);
	}
}
