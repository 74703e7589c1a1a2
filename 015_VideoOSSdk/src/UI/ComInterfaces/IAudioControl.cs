using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.UI.ComInterfaces
{
    /// <summary>
    /// This interface is the interface to the SDK developer for the <see cref="AudioControl">AudioControl</see> class. It contains events, properties and methods
    /// to provide the <see cref="AudioControl">AudioControl</see> with all that is needed from a high level, operational camera control, also useful for generic usage in COM-enabled environments like C, Java, COM-enabled scripting language, etc.
    /// </summary>
    [ComVisible(true), Guid("64B00852-E0B9-4f7e-8163-94D4A20D00C3"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAudioControl
    {
        /// <summary>
        /// Returns a <see cref="SystemInfo">SystemInfo</see> object for this port on the server.
        /// </summary>
        SystemInfo SystemInfo { get; }

        /// <summary>
        /// Returns a <see cref="AudioDeviceCollection">AudioDeviceCollection</see> collection for this port on the server.
        /// </summary>
        AudioDeviceCollection AudioDevices { get; }

        /// <summary>
        /// Gets or sets the selected audio device.
        /// </summary>
        AudioDevice SelectedAudioDevice { get; set; }

        /// <summary>
        /// Gets or sets whether the audio device should be muted or not.
        /// </summary>
        bool Mute { get; set; }

        /// <summary>
        /// Gets whether the audio device is connected to server. Use <see cref="Connect">Connect</see> to connect.
        /// </summary>
        [Browsable(false)]
        bool IsConnected { get; }

        /// <summary>
        /// Gets whether an audio device has been selected.
        /// </summary>
        bool HasSelectedDevice { get; }

        /// <summary>
        /// Gets or sets the direction of playback. Forward is normal playback.
        /// </summary>
        PlayDirection PlayDirection { get; set; }

        /// <summary>
        /// Gets or sets the speed in the direction being played back. Normal playback is 1.0.
        /// </summary>
        double PlaySpeed { get; set; }

        /// <summary>
        /// Gets or sets the volume of sound (0.0.1.0) where 0.0 = muted and 1.0=full volume.
        /// </summary>
        [DefaultValue(1.0)]
        double Volume { get; set; }

        /// <summary>
        /// Gets or sets the desired state of the audio device.
        /// </summary>
        ConnectStates DeviceConnectionState { get; set; }

        /// <summary>
        /// Connects to server (address, userName, password) and endpoint and checks the authentication at the server. Must be called before trying to display images. Returns true if connection is successful.
        /// </summary>
        /// <param name="serverAddress">Address of the server</param>
        /// <param name="userName">The user name to be used in the connection.</param>
        /// <param name="password">The password to be used.</param>
        /// <param name="authenticationType">The type of authentication to be used.</param>
        /// <returns>True if the connect was successful.</returns>
        /// <remarks>
        /// If port given in serverAddress then this will be used as port.
        /// If https protocol is specified and no port is given then port 443 will be used.
        /// If port 443 is specified, https will be used as protocol
        /// </remarks>
        bool Connect(string serverAddress, string userName, string password, AuthenticationType authenticationType);

        /// <summary>
        /// Set the selected audio device using the <see cref="AudioDevice">AudioDevice</see> object.
        /// </summary>
        /// <param name="audioDevice">New value for selected audio device.</param>
        /// <returns>Returns true if the method executes successfully.</returns>
        bool SelectAudioDevice(AudioDevice audioDevice);

        /// <summary>
        /// Set the selected audio device using the device name.
        /// </summary>
        /// <param name="audioDeviceName">New value for selected audio device.</param>
        /// <returns>Returns true if the method executes successfully.</returns>
        bool SelectAudioDevice(string audioDeviceName);

        /// <summary>
        /// Transitions the state to Play and causes the selected device to play live data.
        /// </summary>
        void PlayLive();

        /// <summary>
        /// Transitions the state to Play and causes the selected device to play recorded data.
        /// </summary>
        /// <param name="time">The time of the data to play. Must not be DateTime.MinValue.</param>
        void Play(DateTime time);

        /// <summary>
        /// Transitions the state to Stop and ends play.
        /// </summary>
        void Stop();


    }
}
