/*
 * Tests the VideoOS SDK wrappers against a VmsStandIn server process that each test starts and
 * disposes. SystemInfo.Connect logs on and fills camera, recorder, event, output and speaker
 * collections, and devices taken from them then talk to the same server. Central keeps its own
 * connection with a status event and an alive timer that reconnects. The remaining tests check
 * message building and parsing and UI controls without a server, or drive an ImageViewerControl
 * through the window message loop with Pump.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using VideoOS.Sdk.SystemInformation;
using VideoOS.Sdk.SystemInformation.RecorderServices;
using VideoOS.Sdk.UI;
using PTZArgs = VideoOS.Sdk.SystemInformation.PTZArgs;
using Central = VideoOS.Sdk.Central.Central;
using Xunit;

namespace Tests
{
    public class VideoOSSdkTests
    {
        /// <summary>
        /// Fails the test at once when the log-on is refused, so callers can use the collections
        /// directly.
        /// </summary>
        private static SystemInfo Connect(VmsStandIn server)
        {
            var system = new SystemInfo();
            Assert.True(system.Connect(server.Url, "user", "pass", AuthenticationType.Basic));
            return system;
        }

        /// <summary>Runs the window messages until the condition holds, at most five seconds.</summary>
        private static bool Pump(Func<bool> done)
        {
            // Five seconds bounds every wait, so a condition that never holds fails the test
            // instead of hanging it.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!done() && DateTime.Now < end)
            {
                // The viewer's events arrive as window messages, so they must be dispatched on
                // this thread for the condition to change.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Checks once more so a condition met just at the deadline still counts.
            return done();
        }

        /// <summary>
        /// An empty server type makes VmsStandIn report an enterprise server, and "corporate" makes
        /// it report a corporate server.
        /// </summary>
        [Theory]
        [InlineData("", ServerTypes.ENTERPRISE)]
        [InlineData("corporate", ServerTypes.CORPORATE)]
        public void Connect_DetectsTheServerTypeAndListsCamerasAndRecorders(string serverType, ServerTypes detected)
        {
            using (var server = new VmsStandIn(serverType))
            {
                SystemInfo system = Connect(server);

                Assert.Equal(detected, system.ServerType);
                // Names come back in alphabetical order.
                Assert.Equal(new[] { "Entrance", "Lobby PTZ", "Parking" }, system.Cameras.Select(c => c.Name));
                Assert.Equal(new[] { "Recorder 1", "Recorder 2" }, system.Recorders.Select(r => r.Name));
                // The camera indexer accepts a GUID as well as a name.
                Assert.Equal("Recorder 2", system.Cameras["e6dc6718-1666-4733-a8dc-b430268335a2"].Recorder.Name);
                // The recorders are served by the same process, so a recorder's port is the
                // server's port.
                Assert.Equal(server.Port, system.Cameras["Parking"].Recorder.Port);
            }
        }

        [Fact]
        public void GetSystemInfoXmlStr_OnACorporateServerIsNull()
        {
            using (var server = new VmsStandIn("corporate"))
            {
                // A corporate server returns null here rather than an XML string.
                Assert.Null(Connect(server).GetSystemInfoXmlStr());
            }
        }

        [Fact]
        public void Connect_WrongPasswordIsRefusedAndNotConnected()
        {
            using (var server = new VmsStandIn())
            {
                var system = new SystemInfo();

                // A refused log-on returns false without throwing.
                Assert.False(system.Connect(server.Url, "user", "wrong", AuthenticationType.Basic));
                Assert.False(system.IsConnected);
            }
        }

        [Fact]
        public void Constructor_WrongPasswordLeavesEmptyCollections()
        {
            using (var server = new VmsStandIn())
            {
                // The constructor connects as well, and a failed log-on leaves the collections
                // empty rather than null.
                var system = new SystemInfo(server.Url, "user", "wrong", AuthenticationType.Basic);

                Assert.False(system.IsConnected);
                Assert.Empty(system.Cameras);
                Assert.Empty(system.Recorders);
            }
        }

        [Fact]
        public void TriggeredEvent_IsFoundAmongTheAlertsAroundNow()
        {
            using (var server = new VmsStandIn())
            {
                XpeEvent doorAlarm = Connect(server).Events["Door Alarm"];

                doorAlarm.Trigger();

                // The window of one minute either side of now includes the alert just raised, and
                // only that one.
                AlertCollection alerts = doorAlarm.GetAlertsAtTime(DateTime.Now, 1, 10, 1, 10);
                Assert.Equal(doorAlarm.Id, alerts.Single().Id);
            }
        }

        [Fact]
        public void Trigger_RefusedByTheServerThrows()
        {
            using (var server = new VmsStandIn())
            {
                SystemInfo system = Connect(server);
                XpeEvent doorAlarm = system.Events["Door Alarm"];
                // Disconnecting leaves the already obtained event usable but sends an empty token
                // with its next request.
                system.Disconnect();   // the server refuses the emptied token

                Assert.ThrowsAny<System.Web.Services.Protocols.SoapException>(() => doorAlarm.Trigger());
            }
        }

        [Fact]
        public void OutputCommands_ReachTheRecordingServer()
        {
            using (var server = new VmsStandIn())
            {
                OutputDevice doorLock = Connect(server).OutputDevices["Door Lock"];
                // The output starts deactivated, and each command's effect can be read back at
                // once.
                Assert.Equal(IOState.Deactivated, doorLock.OutputGetState());

                doorLock.OutputActivate();
                Assert.Equal(IOState.Activated, doorLock.OutputGetState());

                doorLock.OutputDeactivate();
                Assert.Equal(IOState.Deactivated, doorLock.OutputGetState());
            }
        }

        [Fact]
        public void SpeakerSession_SendsItsAudioToTheSpeaker()
        {
            using (var server = new VmsStandIn())
            {
                SystemInfo system = Connect(server);
                SpeakerDevice speaker = system.SpeakerDevices["Lobby Speaker"];
                var session = new SpeakerSession(system, speaker);
                // 640 bytes count 0 to 255 and wrap, so any reordering or loss would change the
                // file.
                byte[] audio = Enumerable.Range(0, 640).Select(i => (byte)i).ToArray();

                Assert.True(session.Connect());
                Assert.True(session.BeginSpeak());
                // Two 320-byte chunks are sent; the file must hold them back to back, with no
                // framing between them.
                Assert.True(session.Speak(audio.Take(320).ToArray()));
                Assert.True(session.Speak(audio.Skip(320).ToArray()));
                Assert.True(session.EndSpeak());
                session.Disconnect();

                // The server writes what the speaker receives to a file named after the speaker id
                // in the test's base directory.
                Assert.Equal(audio, File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, speaker.Id + ".pcm")));
            }
        }

        [Fact]
        public void Central_ListsTheServersDevicesAndItsStatus()
        {
            using (var server = new VmsStandIn())
            using (var central = new Central())
            {
                // The status update can arrive after Connect returns, so the test waits on it for
                // up to five seconds.
                var statusReceived = new ManualResetEvent(false);
                central.SystemStatusUpdated += (sender, e) => statusReceived.Set();

                Assert.True(central.Connect(server.Url + "/central/", "user", "pass"));

                Assert.Equal(new[] { "Entrance", "Lobby PTZ", "Parking" }, central.Devices.Select(d => d.Name));
                // The third device, Parking, carries the GUID that the SystemInfo test resolves to
                // a camera on Recorder 2.
                Assert.Equal("e6dc6718-1666-4733-a8dc-b430268335a2", central.Devices[2].guid);
                Assert.All(central.Devices, d => Assert.Equal(Central.DeviceType.Camera, d.DeviceType));
                Assert.True(statusReceived.WaitOne(5000));
                Assert.True(central.CurrentSystemStatus.DiskFree > 0);
                // The status must be fresh, stamped within the last minute.
                Assert.InRange(central.CurrentSystemStatus.LastUpdated, DateTime.Now.AddMinutes(-1), DateTime.Now);
            }
        }

        [Fact]
        public void Central_ReconnectsAfterCloseAndAfterAFailedReconnect()
        {
            // Not in a using block, because the server is disposed early while central stays
            // alive.
            var server = new VmsStandIn();
            using (var central = new Central())
            {
                string url = server.Url + "/central/";
                try
                {
                    Assert.True(central.Connect(url, "user", "pass"));
                    central.Close();
                    // A second Connect after Close must succeed on the same object.
                    Assert.True(central.Connect(url, "user", "pass"));
                }
                finally
                {
                    server.Dispose();
                }

                // Silent for over 1.5 alive intervals (10 s): the alive timer tries to reconnect and fails.
                Assert.True(SpinWait.SpinUntil(() => central.ConnectionState == ConnectStates.FailedToConnect, 25000));

                // A new server process on the same port, so central's stored URL reaches it again.
                using (var again = VmsStandIn.Start("VmsServer.exe", server.Port.ToString()))
                {
                    // Blocks until the process prints its first line, before polling for the
                    // reconnect.
                    again.StandardOutput.ReadLine();
                    bool connected = SpinWait.SpinUntil(() => central.ConnectionState == ConnectStates.Connected, 25000);
                    // Killed before the assertion, so a failed reconnect does not leave the
                    // process running.
                    again.Kill();
                    Assert.True(connected);
                }
            }
        }

        [Fact]
        public void PTZArgs_SavedXmlLoadsBackTheSameValues()
        {
            // Zoom is left unset to check how an unset value round-trips.
            var args = new PTZArgs { Pan = 0.5, Tilt = -0.25, ZoomSpeed = 1 };
            args.SetAuto("focus", true);

            var loaded = new PTZArgs(args.SaveAsXml());

            Assert.Equal(0.5, loaded.Pan);
            Assert.Equal(-0.25, loaded.Tilt);
            Assert.Equal(1, loaded.ZoomSpeed);
            Assert.True(loaded.GetAuto("focus"));
            // The unset value loads back as NaN.
            Assert.True(double.IsNaN(loaded.Zoom));
        }

        [Fact]
        public void AudioServerMessages_BuildRequestsAndReadFailedDevices()
        {
            Guid speaker = new Guid("868d525b-e55b-4652-9bcf-d5de1f2595a6");
            string request = Encoding.UTF8.GetString(OutgoingAudioServerMessages.BuildBeginSpeakRequest(7, "speak", new ArrayList { speaker }, true));
            // The body follows the blank line that ends the HTTP headers.
            string body = request.Substring(request.IndexOf("\r\n\r\n") + 4);

            // Content-Length is compared with the body's character count, which equals its byte
            // count only because this body is ASCII.
            Assert.StartsWith("POST /imageserver?methodcall=beginspeak HTTP/1.1\r\nContent-Type: text/xml\r\nContent-Length: " + body.Length + "\r\nX-RequestId: 7\r\n", request);
            Assert.Contains("<methodcall><action>speak</action><devices><device><id>" + speaker + "</id><exclusive>yes</exclusive></device></devices></methodcall>", body);

            byte[] audio = new byte[3200];
            byte[] speak = OutgoingAudioServerMessages.BuildSpeakRequest(8, 1, audio, 2, 16, 8000);
            // 42 bytes of header sit in front of the audio; the prefix before them is skipped.
            int header = speak.Length - audio.Length - 42;
            // 0x0CAA is 3242, the 42-byte header plus the 3200 audio bytes.
            Assert.Equal(new byte[] { 0, 32, 0, 0, 0x0C, 0xAA }, speak.Skip(header).Take(6));   // type 32, length 3242
            // 3200 bytes of 16-bit stereo is 3200 / (2 × 2) = 800 samples, 0x0320.
            Assert.Equal(new byte[] { 0, 0, 3, 32, 2, 16 }, speak.Skip(header + 20).Take(6));   // 800 samples, 2 channels, 16 bits

            ArrayList failed;
            OutgoingAudioServerMessages.ReadResponseXml("<methodresponse><devices><device><id>" + speaker + "</id><success>no</success></device>"
                + "<device><id>" + Guid.Empty + "</id><success>yes</success></device></devices></methodresponse>", out failed);
            // Only the device whose success is "no" is put in the failed list.
            Assert.Equal(new object[] { speaker }, failed.ToArray());
        }

        [Fact]
        public void AudioServerMessages_ConnectRequestCountsTheBodyInBytes()
        {
            // The token contains a non-ASCII character that takes two bytes in UTF-8, so its
            // body's byte count and character count differ by one.
            string request = Encoding.UTF8.GetString(OutgoingAudioServerMessages.BuildConnectRequest(3, "TOKEN#J\u00fcrgen#"));
            string body = request.Substring(request.IndexOf("\r\n\r\n") + 4);

            Assert.Contains("<token>TOKEN#J\u00fcrgen#</token>", body);
            Assert.Contains("\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n", request);
        }

        [Fact]
        public void PlaybackTimeControl_TimeIsSetWithOrWithoutChangeTime()
        {
            using (var control = new PlaybackTimeControl())
            {
                DateTime changed = DateTime.MinValue;
                control.ChangeTime += (sender, e) => changed = e.Time;
                var time = new DateTime(2024, 5, 1, 10, 0, 5);

                // SetPlaybackTime without the flag updates Time without raising ChangeTime.
                control.SetPlaybackTime(time);
                Assert.Equal(time, control.Time);
                Assert.Equal(DateTime.MinValue, changed);

                // Setting Time does raise ChangeTime.
                control.Time = time.AddMinutes(1);
                Assert.Equal(time.AddMinutes(1), changed);

                // GetPlaybackTime is in milliseconds, so adding 1000 moves one second, and the
                // true flag raises ChangeTime.
                control.SetPlaybackTime(control.GetPlaybackTime() + 1000, true);
                Assert.Equal(time.AddMinutes(1).AddSeconds(1), changed);
            }
        }

        [Fact]
        public void AlarmsReplyWithoutAlarm_IsIgnored()
        {
            using (var viewer = new ImageViewerControl())
            {
                viewer.CreateControl();
                // The reply's XML holds no alarm.
                var reply = new AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onAlarmsReceivedEvent("<alarms />");

                // The handler is private, so reflection calls it directly; an exception inside it
                // would come back wrapped and fail the test, so the test passes only if it returns
                // quietly.
                typeof(ImageViewerControl).GetMethod("_axImageViewer_onAlarmsReceived", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(viewer, new object[] { null, reply });
            }
        }

        [Fact]
        public void BrowsePlayback_PlaysTheSequenceToItsEnd()
        {
            using (var server = new VmsStandIn())
            using (var viewer = new ImageViewerControl())
            {
                // The control needs its window before it can connect.
                viewer.CreateControl();
                Assert.True(viewer.Connect(Connect(server)));
                Assert.True(viewer.SelectCamera("Entrance"));
                // The camera connects asynchronously, so messages are pumped until it reports
                // Connected.
                Assert.True(Pump(() => viewer.DeviceConnectionState == ConnectStates.Connected));
                bool ended = false;
                viewer.SequenceEnded += (sender, e) => ended = true;

                viewer.Mode = ViewerMode.Browse;
                viewer.PlaybackMode = PlayModes.CurrentSequence;
                viewer.PlaybackSpeed = 60;   // the minute-long sequence in a second
                viewer.StartPlayback();
                // The time is given in UTC and converted, since the viewer takes local time.
                viewer.PlaybackTime = new DateTime(2024, 5, 1, 10, 0, 30, DateTimeKind.Utc).ToLocalTime();

                // SequenceEnded is raised by a message, so Pump must keep dispatching until it
                // fires.
                Assert.True(Pump(() => ended));
            }
        }
    }
}
