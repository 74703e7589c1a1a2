/*
 * Drives the Genetec Security Center plug-in through log-on, camera listing, a refused log-on and
 * event-thumbnail seeks. The plug-in reports through events raised on other threads, so each test
 * waits on a ManualResetEventSlim or BlockingCollection with a timeout. The seek test reaches
 * private members by reflection: it swaps the plug-in's frame handler for one that records the
 * _canRecieveThumb flag, sets the static working mode to Thumbnails, and calls InitializeCamera
 * and SeekTime directly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using BaseVideoPlugin;
using Genetec.Sdk.Media;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs against the SDK stand-in (stubs/Genetec.Sdk), whose directory (GenetecDirectory.xml)
    /// accepts admin/admin at 127.0.0.1.
    /// </summary>
    [Collection("VMSGeneralPlugin")] // the plug-ins' working mode is static: no parallel runs
    public class GenetecSCPluginTests
    {
        private static GenetecSCPlugin.GenetecSCPlugin Create(string password) =>
            new GenetecSCPlugin.GenetecSCPlugin(PluginInfoParser.InitVmsConnectionInfo(
                "<Parameters><Parameter Name=\"Genetec Server Address\" Value=\"127.0.0.1\" />" +
                "<Parameter Name=\"User\" Value=\"admin\" /><Parameter Name=\"Password\" Value=\"" + password + "\" />" +
                "<Parameter Name=\"Genetec Server Edition\" Value=\"Security Center\" /></Parameters>",
                VideoPluginType.GenetecSC, 300));

        /// <summary>
        /// Subscribes before Connect so that a result raised at once is not missed. Fails the test
        /// if no result arrives within 30 seconds, and otherwise returns the reported success.
        /// </summary>
        private static bool ConnectAndWait(GenetecSCPlugin.GenetecSCPlugin plugin)
        {
            bool? made = null;
            var done = new ManualResetEventSlim();
            plugin.Connection_Made += ok => { made = ok; done.Set(); };
            plugin.Connect();
            Assert.True(done.Wait(30000));
            return made.Value;
        }

        [Fact]
        public void LogsOnAndListsCameras()
        {
            var plugin = Create("admin");
            Assert.True(ConnectAndWait(plugin));

            List<SensorInfo> cameras = null;
            var listed = new ManualResetEventSlim();
            plugin.CameraListReady += list => { cameras = list; listed.Set(); };
            plugin.GetCameras();

            Assert.True(listed.Wait(10000));
            Assert.Equal(new[] { "Main entrance", "Loading dock", "Lobby" }, cameras.Select(c => c.Name));
            Assert.Equal("6b1a3c520d4e4f1a9c331e2f4a5b6c01", cameras[0].SourceStreamInfo);
        }

        /// <summary>
        /// 009's frame handler builds WPF images, which Mono cannot load, so a handler in its place
        /// notes whether 009 was ready for each frame its event-thumbnail seek brought.
        /// </summary>
        [Fact]
        public void ASoughtFrameReachesThePluginAfterItsSeek()
        {
            var plugin = Create("admin");
            Assert.True(ConnectAndWait(plugin));
            const BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
            Type type = plugin.GetType();
            var player = (VideoSourceFilter)type.GetField("VideoSourceFilter_", own).GetValue(plugin);
            FieldInfo ready = type.GetField("_canRecieveThumb", own);
            // CreateDelegate binds the plug-in's private handler by name on this same instance.
            // That makes the delegate equal to the subscribed one, so -= removes it and only the
            // recording handler below sees frames.
            player.FrameDecoded -= (EventHandler<FrameDecodedEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<FrameDecodedEventArgs>), plugin, "VideoSourceFilter__FrameDecoded");
            var frames = new BlockingCollection<bool>();
            player.FrameDecoded += (s, e) => frames.Add((bool)ready.GetValue(plugin));
            // Sets the static mode through reflection. It is not reset afterwards, so it also
            // holds for any test run later in the process.
            typeof(VideoPlugin).GetField("PluginWorkingMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PluginWorkingMode.Thumbnails);
            type.GetMethod("InitializeCamera", own).Invoke(plugin, new object[] { "6b1a3c520d4e4f1a9c331e2f4a5b6c01" });
            MethodInfo seek = type.GetMethod("SeekTime", own, null, new[] { typeof(DateTime), typeof(DateTime) }, null);

            for (int i = 1; i <= 10; i++)
            {
                // Clearing the flag before each seek means a true value recorded with the frame
                // can only come from that seek. Each pass seeks one minute further back: i = 3
                // asks for now minus 3 minutes, with the same start and end.
                ready.SetValue(plugin, false);
                DateTime eventTime = DateTime.UtcNow.AddMinutes(-i);
                seek.Invoke(plugin, new object[] { eventTime, eventTime });
                // Takes one frame per seek. If no frame arrives within 10 seconds, the test fails.
                Assert.True(frames.TryTake(out bool wasReady, 10000));
                Assert.True(wasReady);
            }
        }

        [Fact]
        public void RefusedLogOnReportsNoConnection()
        {
            var plugin = Create("wrong");
            // "wrong" does not match the directory's admin password, so Connection_Made must
            // report false and IsConnected must stay false.
            Assert.False(ConnectAndWait(plugin));
            Assert.False(plugin.IsConnected);
        }
    }
}
