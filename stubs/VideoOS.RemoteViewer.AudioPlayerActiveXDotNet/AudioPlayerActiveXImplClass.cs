// Stand-in for the COM interop assembly of the VMS audio player ActiveX control. The real player
// streams a microphone from its recording server to the sound card; this one accepts the calls,
// plays nothing, and answers a connection attempt the way the player does: later, on another
// thread, through OnConnectionAttemptCompleted.
using System;
using System.Threading;
using System.Xml;

namespace VideoOS.RemoteViewer.AudioPlayerActiveXDotNet
{
    public delegate void IAudioPlayerActiveXEvents_OnConnectionAttemptCompletedEventHandler(bool bConnectionSuccessful);

    public class AudioPlayerActiveXImplClass
    {
        public event IAudioPlayerActiveXEvents_OnConnectionAttemptCompletedEventHandler OnConnectionAttemptCompleted;

        /// <summary>
        /// Starts connecting with a device configuration XML: false when the XML cannot be read,
        /// otherwise true, and OnConnectionAttemptCompleted follows.
        /// </summary>
        public bool ConnectUsingConfigurationXml(string userName, string password, string configurationXml)
        {
            try
            {
                new XmlDocument().LoadXml(configurationXml);
            }
            catch (XmlException)
            {
                return false;
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                Thread.Sleep(20);
                OnConnectionAttemptCompleted?.Invoke(true);
            });
            return true;
        }

        public void Disconnect()
        {
        }

        public void LiveStart()
        {
        }

        public void LiveStop()
        {
        }

        public void PlaybackStart(double time, short direction, double speed)
        {
        }

        public void PlaybackStop()
        {
        }

        public void SetMuting(bool mute)
        {
        }

        public void SetVolume(double volume)
        {
        }
    }
}
