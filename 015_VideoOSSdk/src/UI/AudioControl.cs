using System;
using System.ComponentModel;
using VideoOS.Sdk.Properties;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// Displays the audio
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(AudioControl ))]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.ComponentModel.Description("Providces access to audio from Fabrikam XProtect")]
	[System.Runtime.InteropServices.Guid("63253204-A096-48dd-9B64-81E45502F73A")]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof (VideoOS.Sdk.SystemInformation.ComInterfaces.IConnectionStatesEvents))]
	public class AudioControl : System.ComponentModel.Component, VideoOS.Sdk.UI.ComInterfaces.IAudioControl
	{
		private System.ComponentModel.IContainer components;
		private VideoOS.RemoteViewer.AudioPlayerActiveXDotNet.AudioPlayerActiveXImplClass _audioPlayerActiveX;
		private VideoOS.Sdk.SystemInformation.SystemInfo _systemInfo = new VideoOS.Sdk.SystemInformation.SystemInfo();
		private VideoOS.Sdk.SystemInformation.AudioDevice _selectedAudioDevice;
		private ConnectStates _deviceConnectionState;

		private bool _mute;
		private double _volume;

		private PlayDirection _playDirection;
		private double _playSpeed;

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"></see> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose (disposing);
			}
		}

		/// <summary>
		/// Creates the control and its audio player.
		/// </summary>
		public AudioControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._audioPlayerActiveX = new VideoOS.RemoteViewer.AudioPlayerActiveXDotNet.AudioPlayerActiveXImplClass();
			this._audioPlayerActiveX.OnConnectionAttemptCompleted += new VideoOS.RemoteViewer.AudioPlayerActiveXDotNet.IAudioPlayerActiveXEvents_OnConnectionAttemptCompletedEventHandler(this._audioPlayerActiveX_OnConnectionAttemptCompleted);
		}
		#endregion


		/// <summary>
		/// Moves the state out of TryingToLogOn. SelectAudioDevice waits for exactly this change.
		/// </summary>
		private void _audioPlayerActiveX_OnConnectionAttemptCompleted(bool bConnectionSuccessful)
		{
			if (bConnectionSuccessful)
				DeviceConnectionState = ConnectStates.Connected;
			else
				DeviceConnectionState = ConnectStates.FailedToConnect;
		}

		/// <summary>
		/// Gets information about the server(s) that the control is currently connected to.
		/// </summary>
		[System.ComponentModel.Browsable (false)]
		public VideoOS.Sdk.SystemInformation.SystemInfo SystemInfo
		{
			get
			{
				return this._systemInfo;
			}
		}



		/// <summary>
		/// Connects to the server with the specified userName and password.
		/// </summary>
		/// <param name="serverAddress">Name or IP address of the server to connect to</param>
		/// <param name="userName">The user name</param>
		/// <param name="password">The password</param>
		/// <param name="authenticationType">The authentication type, Aple or Basic.</param>
		/// <returns>Returns true if the connection was established</returns>
		public bool Connect(
			string serverAddress,
			string userName,
			string password,
			VideoOS.Sdk.SystemInformation.AuthenticationType authenticationType )
		{
			// Drops any current device before connecting, so no audio keeps playing from the
			// previous server.
			SelectAudioDevice((VideoOS.Sdk.SystemInformation.AudioDevice) null);

			if (_systemInfo.Connect (serverAddress, userName, password, authenticationType))
				return true;
			return false;
		}

		/// <summary>
		/// Connects this control to an instance of SystemInfo
		/// </summary>
		/// <param name="systemInfo"></param>
		/// <returns></returns>
		public bool Connect( VideoOS.Sdk.SystemInformation.SystemInfo systemInfo )
		{
			AttachSystemInfo (systemInfo);

			return _systemInfo.Connect();
		}

		/// <summary>
		/// Attaches this control to the SystemInfo instance
		/// </summary>
		/// <param name="systemInfo"></param>
		/// <returns></returns>
		public void AttachSystemInfo( VideoOS.Sdk.SystemInformation.SystemInfo systemInfo )
		{
			// Throws before anything changes, so the current device and SystemInfo stay as they
			// were.
			if (systemInfo == null)
			{
				throw new System.NullReferenceException (VideoOS.Sdk.Properties.Resources.SystemInfoNull);
			}
			// The device is released while the old SystemInfo is still attached, because its
			// connection belongs to that instance.
			SelectAudioDevice((VideoOS.Sdk.SystemInformation.AudioDevice) null);
			_systemInfo = systemInfo;
		}

		/// <summary>
		/// Returns true if there is a connection to the server
		/// </summary>
		[System.ComponentModel.Browsable (false)]
		public bool IsConnected
		{
			get
			{
				return SystemInfo.IsConnected;
			}
		}

		/// <summary>
		/// Gets the collection of the audio devices that are available on the connected server
		/// </summary>
		[System.ComponentModel.Browsable (false)]
		public VideoOS.Sdk.SystemInformation.AudioDeviceCollection AudioDevices
		{
			get
			{
				return SystemInfo.AudioDevices;
			}
		}
		/// <summary>
		/// Gets the currently selected audio device
		/// </summary>
		[System.ComponentModel.Browsable (false)]
		public VideoOS.Sdk.SystemInformation.AudioDevice SelectedAudioDevice
		{
			get
			{
				return this._selectedAudioDevice;
			}
			set
			{
				SelectAudioDevice(value);
			}
		}

		/// <summary>
		/// Instructs whether the audio should be muted or not.
		/// </summary>
		public bool Mute
		{
			get
			{
				return _mute;
			}
			set
			{
				this._mute = value;
				// The value is stored and also passed straight to the player.
				_audioPlayerActiveX.SetMuting( value );
			}
		}

		/// <summary>
		/// Selects the audio device to play the audio from.
		/// </summary>
		/// <param name="audioDevice">The audio device</param>
		/// <returns>Returns true if the audio device can be selected</returns>
		public bool SelectAudioDevice( VideoOS.Sdk.SystemInformation.AudioDevice audioDevice )
		{
			// Note that the use of SelectAudioDevice(null) is also how the audio is disconnected
			// reliably. Users of the AudioControl should always call SelectAudioDevice(null)
			// when they are done with the control to prevent the connection from 
			// lingering...
			_audioPlayerActiveX.Disconnect();

			// Disconnecting happens before this check, so a null device or a lost server
			// connection still stops the previous audio and clears the selection.
			if (audioDevice != null && SystemInfo.IsConnected)
			{
				DeviceConnectionState = ConnectStates.TryingToLogOn;

				// Telling the player ActiveX to start the connection process.
				bool bOperationSucceeded = _audioPlayerActiveX.ConnectUsingConfigurationXml(
					SystemInfo.UserName,
					SystemInfo.Password,
					audioDevice.ConnectionXml);

				// Wait while connection is being established.
				if (bOperationSucceeded)
				{
					// Blocks the calling thread until the connection-attempt callback changes the
					// state. There is no timeout, so a callback that never arrives keeps this loop
					// running.
					while (DeviceConnectionState == ConnectStates.TryingToLogOn)
					{
						System.Threading.Thread.Sleep(10);
					}

					if (DeviceConnectionState == ConnectStates.Connected)
					{
						_selectedAudioDevice = audioDevice;
						return true;
					}
				}
			}

			// Every failed path ends here, so a failed selection always leaves no device selected.
			_selectedAudioDevice = null;
			return false;
		}

		/// <summary>
		/// Selects the audio device to play the audio from.
		/// </summary>
		/// <param name="audioDeviceName">The name of the audio device you want to select</param>
		/// <returns>Returns true if the audio device can be selected</returns>
		public bool SelectAudioDevice( string audioDeviceName )
		{
			VideoOS.Sdk.SystemInformation.AudioDevice device = AudioDevices.Contains(audioDeviceName) ? AudioDevices[audioDeviceName] : null;

			// Guards against a lookup that gives back null for an unknown name.
			if (device != null)
			{
				return SelectAudioDevice(device);
			}

			return false;
		}

		/// <summary>
		/// Plays live audio.
		/// </summary>
		public void PlayLive()
		{
			if (HasSelectedDevice)
			{
				// Stops any playback first so live and recorded audio never run together.
				Stop();
				_audioPlayerActiveX.LiveStart();
			}
		}

		/// <summary>
		/// Returns true if an audio device has been selected.
		/// </summary>
		public bool HasSelectedDevice
		{
			get { return SystemInfo.IsConnected && SelectedAudioDevice != null; }
		}

		/// <summary>
		/// Plays audio, recorded at the specified time
		/// </summary>
		/// <param name="time">The time to play audio on and beyond.</param>
		public void Play( System.DateTime time )
		{
			if (SystemInfo.IsConnected && SelectedAudioDevice != null)
			{
				Stop();
				// Reverse maps to 1 and anything else to 0. Speed and direction come from the
				// properties at the moment playback starts.
				_audioPlayerActiveX.PlaybackStart(TimeConverter.ToDouble(time),
					_playDirection == PlayDirection.Backward ? (short) 1 : (short) 0, _playSpeed);
			}
		}

		/// <summary>
		/// Stops playing all audio. If audio is muted, it is also unmuted.
		/// </summary>
		public void Stop()
		{
			// Does nothing without a connection and a selected device, so it is safe to call at
			// any time.
			if (SystemInfo.IsConnected && SelectedAudioDevice != null)
			{
				_audioPlayerActiveX.LiveStop();
				_audioPlayerActiveX.PlaybackStop();
			}
		}

		/// <summary>
		/// Gets or sets the direction the audio is being played.
		/// </summary>
		public PlayDirection PlayDirection
		{
			get
			{
				return _playDirection;
			}
			set
			{
				// Stops current audio, and the new direction applies only on the next Play call.
				Stop();
				_playDirection = value;
			}
		}

		/// <summary>
		/// Gets or sets the speed that audio is being played at.
		/// </summary>
		public double PlaySpeed
		{
			get
			{
				return _playSpeed;
			}
			set
			{
				// Stops current audio, and the new speed applies only on the next Play call.
				Stop();
				_playSpeed = value;
			}
		}

		/// <summary>
		/// Gets or sets the volume that audio is being played at.
		/// A value from 0 (complete silence) to 1 (fully loud). The default is 1.
		/// </summary>
		[DefaultValue( 1.0 )]
		public double Volume
		{
			get
			{
				return _volume;
			}
			set
			{
				// The range is inclusive: both 0 and 1 are accepted.
				if (value < 0 || value > 1)
					throw new System.ArgumentOutOfRangeException(VideoOS.Sdk.Properties.Resources.Volume);

				_volume = value;
				_audioPlayerActiveX.SetVolume( value );
			}
		}



		/// <summary>
		/// Gets the connection state of the currently selected device.
		/// </summary>
		public ConnectStates DeviceConnectionState
		{
			get
			{
				return _deviceConnectionState;
			}
			set
			{
				_deviceConnectionState = value;
			}
		}


		#region ActiveX Extension Routines
		[System.Runtime.InteropServices.ComRegisterFunction()]
			private static void ComRegister( System.Type t )
		{
			Register.ComRegister( t );
		}

		[System.Runtime.InteropServices.ComUnregisterFunction()]
			private static void ComUnregister( System.Type t )
		{
			Register.ComUnregister( t );
		}

		#endregion
	}
}
