using System;
using System.Runtime.InteropServices;

using VideoOS.Sdk;

using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.UI.ComInterfaces
{
    /// <summary>
    /// This interface is the interface to the SDK developer for the <see cref="ImageViewerControl">ImageViewerControl</see> class. It contains events, properties and methods
    /// to provide the <see cref="ImageViewerControl">ImageViewerControl</see> with all that is needed from a high level, operational camera control, also useful for generic usage in COM-enabled environments like C, Java, COM-enabled scripting language, etc.
    /// </summary>
    [Guid("04E58E12-9592-4493-911A-344401ED71C5"),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
    ComVisible(true)]
    public interface IImageViewerControl
    {
        /// <summary>
        /// Connects to server (address, userName, password) and endpoint and checks the authentication at the server. Must be called before trying to display images. Returns true if connection is successful.
        /// </summary>
        /// <param name="serverAddress">Address of the server.</param>
        /// <param name="userName">The user name to be used in the connection.</param>
        /// <param name="password">The password to be used.</param>
        /// <param name="authenticationType">The type of authentication to be used.</param>
        /// <returns>True if the connect was successful,</returns>
        /// <remarks>
        /// If port given in serverAddress then this will be used as port.
        /// If https protocol is specified and no port is given then port 443 will be used.
        /// If port 443 is specified, https will be used as protocol
        /// </remarks>
        bool Connect(string serverAddress, string userName, string password, AuthenticationType authenticationType);

        /// <summary>
        /// Connects using an existing system information object and checks the authentication at the server. Must be called before trying to display images. This also set the selected device if the system information contains the selected device. This method may be more efficient to use if a system information object is already known for other purposes. Returns true if connection is successful.
        /// </summary>
        /// <param name="systemInfo">The system information object to use to make the connection.</param>
        /// <returns>True if the connect was successful.</returns>
        bool Connect(SystemInfo systemInfo);

        /// <summary>
        /// Sets the selected camera using the <see cref="Camera">Camera</see> object. Returns true if camera is selected successfully.
        /// If play mode is set to playback then the camera will not be selected before Play* command.
        /// To select a camera after a Play* command then use selectedCamera property set or <see cref="SelectCamera(String)">SelectCamera(String)</see>.
        /// </summary>
        /// <param name="camera">Camera to select.</param>
        /// <returns>True if the camera is selected successfully.</returns>
        /// <seealso cref="Camera">Camera</seealso>
        bool SelectCamera(Camera camera);

        /// <summary>
        /// Sets the selected camera using the camera name. Returns true if camera is selected successfully.
        /// </summary>
        /// <param name="cameraName">Name of camera to select.</param>
        /// <returns>True if the camera is selected successfully.</returns>
        bool SelectCamera(string cameraName);

        /// <summary>
        /// Transitions the state to live and causes the selected device to play live data.
        /// </summary>
        void PlayLive();

        /// <summary>
        /// Saves the current image to disk in JPEG format.
        /// </summary>
        /// <param name="fileName">File name to save image to.</param>
        /// <param name="overWrite">Allow overwriting of file.</param>
        void SaveJpg(string fileName, Boolean overWrite); 

        /// <summary>
        /// Method for navigating to beginning or end of recording or to next or previous sequence.
        /// </summary>
		/// <param name="command">Direction/type of navigation to perform.</param>
        void Goto(GotoCommands command);

        /// <summary>
        /// Method for navigating to a specific time in recorded data. The time parameter should not be DateTime.MinValue to get the first available position at a particular time.
        /// </summary>
        /// <param name="time">Time in recording to navigate to.</param>
        void Goto(DateTime time); 

        /// <summary>
        /// Method for navigating to beginning or end of recording or to next or previous sequence. Control over whether event should be fired.
        /// </summary>
        /// <param name="command">Direction/type of navigation to perform.</param>
		/// <param name="fireEvent">Indicator if the event should be fired after goto.</param>
        void Goto(GotoCommands command, bool fireEvent); 

        /// <summary>
        /// Method for navigating to the particular time in recorded data. Control over whether event should be fired. The time parameter should not be DateTime.MinValue to get the first available position at a particular time.
        /// </summary>
        /// <param name="time">Time in recording to navigate to.</param>
		/// <param name="fireEvent">Indicator if the event should be fired after goto.</param>
        void Goto(DateTime time, bool fireEvent);


        /// <summary>
        /// Gets or sets whether the control is selected/active.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets whether to show the title of the control.
        /// </summary>
        bool HeaderVisible { get; set; }

        /// <summary>
        /// Gets or sets whether to display camera name in title of control.
        /// </summary>
        bool DisplayCameraName { get; set; }

        /// <summary>
        /// Gets or sets whether to display the timestamp of the current image.
        /// </summary>
        bool DisplayTimestamp { get; set; }

        /// <summary>
        /// Gets or sets whether to display the icon indicating live or playback state.
        /// </summary>
        bool DisplayLiveIndicator { get; set; }

        /// <summary>
        /// Gets or sets whether to preserve the image aspect ratio when the control changes size.
        /// </summary>
        bool MaintainImageAspectRatio { get; set; }

        /// <summary>
        /// Gets or sets the selected device.
        /// </summary>
        Camera SelectedDevice { get; set; }

        /// <summary>
        /// Returns a <see cref="SystemInfo">SystemInfo</see> object for this port on the server.
        /// </summary>
        SystemInfo SystemInfo { get; }

        /// <summary>
        /// Returns whether device has been selected.
        /// </summary>
        bool HasSelectedDevice { get; }

        /// <summary>
        /// Returns the active connection state.
        /// </summary>
        ConnectStates DeviceConnectionState { get; }

        /// <summary>
        /// Returns a <see cref="CameraCollection">cameras</see> collection for this port on the server.
        /// </summary>
        CameraCollection Cameras { get; }

        #region Playback methods
        /// <summary>
        /// Starts playing currently selected camera using the <see cref="PlaybackMode"/> and other parameters.
        /// </summary>
        void StartPlayback();

        /// <summary>
        /// Stops the playback and goes back into live mode.
        /// </summary>
        void StopPlayback();

        /// <summary>
        /// Gets or sets the playback mode.
        /// </summary>
        PlayModes PlaybackMode { get; set; }

        /// <summary>
        /// Gets and sets the playback direction.
        /// </summary>
        PlayDirection PlaybackDirection { get; set; }

        /// <summary>
        /// Gets and sets the command to use when starting playback.
        /// </summary>
        TimeStartCommands PlaybackStartCommand { get; set; }

        /// <summary>
        /// Gets and sets the playback time for using <see cref="TimeStartCommands.FromTime">TimeStartCommands.FromTime</see>.
        /// </summary>
        DateTime PlaybackTime { get; set; }

        /// <summary>
        /// Gets and sets the playback speed. Reverse speeds are negative.
        /// </summary>
        double PlaybackSpeed { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the Mode for this control (playback/live).
        /// </summary>
        ViewerMode Mode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether control of a PTZ camera will be actieved by clicking anywhere inside the control.
        /// </summary>
        bool AllowMouseControlledPtz { get; set; }
    }	
}
