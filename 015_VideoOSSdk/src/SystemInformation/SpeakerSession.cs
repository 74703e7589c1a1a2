using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Class for interfacing to the video recording server(s).
    /// </summary>
    public class SpeakerSession
    {
        /// <summary>
        /// Milliseconds. This is applied to each single wait, not to a whole call.
        /// </summary>
        private int _connectionTimeout = 10000;
        private List<SpeakerDevice> _speakerDeviceList;
        private SpeakerConnectionClient _speakerConnectionClient;
        /// <summary>
        /// One event is shared by Connect, BeginSpeak and EndSpeak and is set on any client state
        /// change. Each of these calls resets it before acting, so they should not run at the same
        /// time.
        /// </summary>
        private ManualResetEvent _connectionSignalEvent = new ManualResetEvent(false);

        private SystemInfo _systemInfo;

        #region Public Propertys

        public int ConnectionTimeout
        {
            get { return this._connectionTimeout; }
            set { this._connectionTimeout = value; }
        }

        /// <summary>
        /// The list passed to the list constructor is stored as is, so later changes the caller
        /// makes to it are seen by Connect.
        /// </summary>
        public List<SpeakerDevice> SpeakerDeviceList
        {
            get { return this._speakerDeviceList; }
            set { this._speakerDeviceList = value; }
        }

        /// <summary>
        /// The audio settings are copied to the client only in Connect, so changes made afterwards
        /// apply on the next Connect. The defaults give 8000 × 16 / 8 × 1 = 16000 bytes per second,
        /// or 320 bytes per 20 ms.
        /// </summary>
        private int _audioSamplesPerSecond = 8000;
        /// <summary>
        /// Audio sample rate,
        /// default 8000,
        /// Speak(byte[] captureData) captureData can also set the sample rate if got the audio device capability,
        /// See Microsoft Pulse Code Modulation (PCM) Streams for more information.
        /// </summary>
        public int AudioSamplePerSecond
        {
            get { return this._audioSamplesPerSecond; }
            set { this._audioSamplesPerSecond = value; }
        }

        private int _audioBitsPerSample = 16;
        /// <summary>
        /// Audio bits per sample,
        /// default 16,
        /// Speak(byte[] captureData) captureData can also set the bits per sample if got the audio device capability,
        /// See Microsoft Pulse Code Modulation (PCM) Streams for more information.
        /// </summary>
        public int AudioBitsPerSample
        {
            get { return this._audioBitsPerSample; }
            set { this._audioBitsPerSample = value; }
        }

        private int _audioChannels = 1;
        /// <summary>
        /// Audio channels 1 - mono ,  2 - stereo,
        /// default 1,
        /// Speak(byte[] captureData) captureData can also set the channels if got the audio device capability,
        /// See Microsoft Pulse Code Modulation (PCM) Streams for more information.
        /// </summary>
        public int AudioCannels
        {
            get { return this._audioChannels; }
            set { this._audioChannels = value; }
        }

        #endregion

        #region Constructors

        public SpeakerSession(SystemInfo systemInfo)
        {
            this._systemInfo = systemInfo;
        }

        public SpeakerSession(SystemInfo systemInfo, SpeakerDevice speakerDevice)
        {
            this._systemInfo = systemInfo;
            this._speakerDeviceList = new List<SpeakerDevice>();
            this._speakerDeviceList.Add(speakerDevice);
        }

        public SpeakerSession(SystemInfo systemInfo, List<SpeakerDevice> speakerDeviceList)
        {
            this._systemInfo = systemInfo;
            this._speakerDeviceList = speakerDeviceList;
        }

        #endregion

        #region Connection Handler

        /// <summary>
        /// Connection state changed event handler.
        /// </summary>
        /// <param name="sender"> object sender</param>
        /// <param name="e"> SpeakerConnectionClient.ClientStateEventArgs</param>
        private void _speakerConnectionClient_ClientStateEvent(object sender, SpeakerConnectionClient.ClientStateEventArgs e)
        {
            // signal the event
            this._connectionSignalEvent.Set();
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Connect to the Speaker Server
        /// </summary>
        public bool Connect()
        {
            #region Valid check
            // Invalid state is reported by returning false rather than by throwing.
            if (this._speakerDeviceList == null)
                return false;

            if (this._systemInfo == null)
                return false;

            if (this._speakerDeviceList.Count == 0)
                return false;
            #endregion

            // create the speaker connection client
            if(this._speakerConnectionClient == null)
            {
                // The client is created once and reused by later Connect calls. The handler is
                // subscribed only here, so reconnecting does not add it twice.
                this._speakerConnectionClient = new SpeakerConnectionClient();
                
                // set the event callback
                this._speakerConnectionClient.ClientStateEvent += new SpeakerConnectionClient.ClientStateEventHandler(_speakerConnectionClient_ClientStateEvent);
            }

            // Common info
            this._speakerConnectionClient.ServerIPAddress = this._speakerDeviceList[0].HostName;
            // The server address and port come from the first device only.
            this._speakerConnectionClient.ServerPort      = this._speakerDeviceList[0].Port;
            this._speakerConnectionClient.Token      = this._systemInfo.Token;
            this._speakerConnectionClient.AudioBitsPerSample = this._audioBitsPerSample;
            this._speakerConnectionClient.AudioCannels       = this._audioChannels;
            this._speakerConnectionClient.AudioSamplePerSecond = this._audioSamplesPerSecond;
            // Device Ids
            this._speakerConnectionClient.DeviceIds = new List<Guid>();
            foreach (SpeakerDevice speakerDevice in this._speakerDeviceList)
            {
                // Only devices whose HostName equals the first device's HostName are included; the
                // rest are skipped. new Guid throws FormatException when an Id is not a GUID.
                if(speakerDevice.HostName == this._speakerConnectionClient.ServerIPAddress)
                    this._speakerConnectionClient.DeviceIds.Add(new Guid(speakerDevice.Id));
            }


            // reset the event
            this._connectionSignalEvent.Reset();

            // The event is reset before Connect so a state change raised during Connect is caught
            // and an older signal is not counted.
            if (!this._speakerConnectionClient.Connect())
                return false;

            // wait for the connection state changed to connected
            int i = 0;
            // Any state change ends a wait, so IsConnected is checked again each time. A timed-out
            // wait returns false. Up to 10 changes are accepted, so with the default 10000 ms the
            // call can block for about 100 s.
            while (!this._speakerConnectionClient.IsConnected() && i < 10)
            {
                i++;
                try
                {
                    if (!this._connectionSignalEvent.WaitOne(this._connectionTimeout))
                        return false;
                }
                catch(Exception exc)
                {
                    Trace.WriteLine("SpeakerConnectionCliet - Connect - failed: " + exc.ToString());
                    return false;
                }

                // reset the event
                this._connectionSignalEvent.Reset();
            }

            // After 10 state changes without connecting, the current state is returned.
            return this._speakerConnectionClient.IsConnected();
        }

        /// <summary>
        /// Disconnect to the Speaker Server
        /// </summary>
        public bool Disconnect()
        {
            #region Check condition
            // Calling this before Connect returns false.
            if (this._speakerConnectionClient == null)
                return false;
            #endregion

            return this._speakerConnectionClient.Disconnect();
        }


        /// <summary>
        /// Start speak
        /// </summary>
        public bool BeginSpeak()
        {
            #region Check condition
            if (this._speakerConnectionClient == null)
                return false;

            if(!this._speakerConnectionClient.IsConnected())
                return false;
            #endregion


            // If the client is already speaking, this returns true without waiting.
            if (!this._speakerConnectionClient.IsSpeaking())
            {
                // reset the event
                this._connectionSignalEvent.Reset();

                if (!this._speakerConnectionClient.BeginSpeak())
                    return false;

                try
                {
                    // The result comes from IsSpeaking, not from which state change ended the
                    // wait.
                    if (!this._connectionSignalEvent.WaitOne(this._connectionTimeout))
                        return false;
                }
                catch (Exception exc)
                {
                    Trace.WriteLine("SpeakerConnectionCliet - BeginSpeak - failed: " + exc.ToString());
                    return false;
                }
            }

            return this._speakerConnectionClient.IsSpeaking();
        }

        /// <summary>
        /// End speak
        /// </summary>
        public bool EndSpeak()
        {
            #region Check condition
            // Neither the connection nor the speaking state is checked. If the client raises no
            // state change, the call blocks for the full ConnectionTimeout and returns false.
            if (this._speakerConnectionClient == null)
                return false;
            #endregion

            // reset the event
            this._connectionSignalEvent.Reset();

            if (!this._speakerConnectionClient.EndSpeak())
                return false;

            try
            {
                if (!this._connectionSignalEvent.WaitOne(this._connectionTimeout))
                    return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("SpeakerConnectionCliet - BeginSpeak - failed: " + exc.ToString());
                return false;
            }

            return !this._speakerConnectionClient.IsSpeaking();
        }


        /// <summary>
        /// Speak to the Speaker Server
        /// </summary>
        /// <param name="captureData"> byte[] captureData</param>
        public bool Speak(byte[] captureData)
        {
            #region Check condition
            if (this._speakerConnectionClient == null)
                return false;

            // Only if the speaker is in speaking state
            if (!this._speakerConnectionClient.IsSpeaking())
                return false;
            #endregion

            // captureData is handed to the client as is. Its layout is assumed to match the audio
            // settings sent in Connect.
            return this._speakerConnectionClient.Speak(captureData);
        }

        #endregion
    }
}
