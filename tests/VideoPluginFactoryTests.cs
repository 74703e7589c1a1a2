/*
 * Tests for the plug-in factory and the two managers built on it. They cover how a plug-in GUID
 * maps to a plug-in type and which types yield a plug-in. They check that an unknown VMS is
 * refused, and that the manager sends thumbnail and playback calls to the plug-in registered under
 * each query's VMS id. They also check that an export counts its frames at the expected rate. A
 * recording subclass of VideoPlugin logs the calls it gets and lets a test raise its SendImage and
 * EndExport events by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BaseVideoPlugin;
using MiraTia.Utils;
using VideoPluginFactory;
using Xunit;
using Factory = VideoPluginFactory.VideoPluginFactory;

namespace Tests
{
    [Collection("VMSGeneralPlugin")] // its connection state is static: no parallel runs
    public class VideoPluginFactoryTests
    {
        /// <summary>
        /// Every theory row gets the same configuration XML, so only the GUID changes between rows.
        /// </summary>
        private const string AdapterXml = "<Parameters><Parameter Name=\"Image Server Address\" Value=\"127.0.0.1\" />" +
            "<Parameter Name=\"Genetec Server Edition\" Value=\"Omnicast\" /></Parameters>";

        /// <summary>
        /// A VMS record as the gateway reports it: the plug-in's GUID and its configuration XML.
        /// Plug-ins over the VMS adapter need no SDK; the others need a vendor SDK that this
        /// machine does not have, and the factory answers null for them.
        /// </summary>
        [Theory]
        [InlineData("529EB99F-A8FF-4c14-AA1F-29C84A4CED3E", VideoPluginType.Valnebex, "VMSGeneralPlugin")]
        [InlineData("B5114FC1-9257-4C4E-9795-4DC500347373", VideoPluginType.ISS, "VMSGeneralPlugin")]
        [InlineData("0E608A13-A20E-4740-A9D6-5BA7B4652FCB", VideoPluginType.Milestone, null)]
        [InlineData("4991C2DB-8DD4-4c33-B185-B0E00E0F5B29", VideoPluginType.OnSSI, null)]
        [InlineData("d34ee4f4-03a0-11dc-9138-00115b5a973b", VideoPluginType.Genetec, null)]
        [InlineData("B7317B0F-2946-4015-9221-6BD5AF0EB2F5", VideoPluginType.CiscoVSOM, null)]
        public void CreateVideoPlugin_FromVmsRecord(string pluginGuid, VideoPluginType expectedType, string expectedPlugin)
        {
            // The GUID is mapped to a type before parsing, and the type is read back from info
            // below. A row therefore checks both the GUID mapping and that the parser keeps the
            // type it was given.
            VMSConnectionInfo info = PluginInfoParser.InitVmsConnectionInfo(AdapterXml, Factory.GetPluginType(new Guid(pluginGuid)), 100);

            VideoPlugin plugin = Factory.CreateVideoPlugin(info);

            Assert.Equal(expectedType, info.VideoPlugin_Type);
            // The null-conditional turns a null plug-in into a null name, so rows that expect no
            // plug-in pass without throwing.
            Assert.Equal(expectedPlugin, plugin?.GetType().Name);
        }

        [Fact]
        public void CreateVideoPlugin_FilePluginGetsTheAdapterAndUnknownVmsIsRefused()
        {
            // The search control's file manager asks for the file plug-in by type, with no record.
            var files = new VMSConnectionInfo { ID = 101, VideoPlugin_Type = VideoPluginType.VIRTUALSITE_PLUGIN };
            // Only ID and type are set, with no configuration XML, and a VMSGeneralPlugin still
            // comes back.
            Assert.Equal("VMSGeneralPlugin", Factory.CreateVideoPlugin(files).GetType().Name);

            // VAPSonyPTZ is not among the mapped GUIDs, so it falls to None, and its display name
            // falls back to "VMS".
            VideoPluginType unknown = Factory.GetPluginType(VmsUtils.VAPSonyPTZ);
            Assert.Equal(VideoPluginType.None, unknown);
            Assert.Equal("VMS", Factory.GetVMSNameByType(unknown));
            // For None the factory throws instead of answering null, unlike the SDK-based types
            // above.
            Assert.Throws<NotImplementedException>(() => Factory.CreateVideoPlugin(new VMSConnectionInfo { VideoPlugin_Type = unknown }));
            // A manager built from a record that has only an ID set reports Installed as false.
            Assert.False(new VideoPluginManager(new List<VMSConnectionInfo> { new VMSConnectionInfo { ID = 102 } }, 0).Installed);
        }

        [Fact]
        public void VideoPluginManager_RoutesThumbnailsAndPlaybackToTheEventsVms()
        {
            var first = new RecordingPlugin();
            var second = new RecordingPlugin();
            // Plug-ins are keyed by VMS id: the first is registered through the constructor under
            // 1, and the second is added straight into the dictionary under 2.
            var manager = new VideoPluginManager(first, 1);
            manager.VideoPluginsDictionary.Add(2, second);
            DateTime t = new DateTime(2024, 5, 1, 12, 0, 0);

            // The last argument is the VMS id, 1, 2, 2 and 3. Queries are grouped per id, so the
            // second plug-in gets sensors 21 and 22 in a single call, and the id-3 query, with no
            // plug-in, is dropped without an exception.
            manager.GetThumbnails(new List<ThumbnailQueryInfo>
            {
                new ThumbnailQueryInfo(t, 11, 0, "camA", t, t, 1),
                new ThumbnailQueryInfo(t, 21, 0, "camB", t, t, 2),
                new ThumbnailQueryInfo(t, 22, 0, "camC", t, t, 2),
                new ThumbnailQueryInfo(t, 31, 0, "camD", t, t, 3),
            });
            manager.StartPlayback("camB", t, t.AddSeconds(10), 2);
            manager.PausePlayback();
            // VMS 3 has no plug-in, so this start reaches no recorder. The expectations show the
            // pause went only to the plug-in that started playback.
            manager.StartPlayback("camX", t, t.AddSeconds(10), 3);

            Assert.Equal(new[] { "thumbs 11" }, first.Calls);
            Assert.Equal(new[] { "thumbs 21,22", "play 2 camB", "pause" }, second.Calls);
            Assert.Equal(VideoPluginType.None, manager.GetVideoPluginType(3));
        }

        [Fact]
        public void ExportVideo_RangeShorterThanTheRateWindowEndsWithItsFrames()
        {
            var plugin = new RecordingPlugin();
            var manager = new VideoPluginExportManager(plugin, 1);
            var exported = new List<DateTime>();
            var ended = new ManualResetEvent(false);
            bool success = false;
            manager.ExportImage += (sender, e) => exported.Add(e.PlaybackTime_);
            // The flag is written before the event is set, so it is complete by the time WaitOne
            // returns.
            manager.EndExport += (sender, e) => { success = e.Success; ended.Set(); };
            DateTime t = new DateTime(2024, 5, 1, 12, 0, 0);
            byte[] png = MiraTiaUtilsTests.Png(4, 4);

            // A two-second range, with the offset equal to the start and play mode off.
            manager.ExportVideo("camA", t, t.AddSeconds(2), t, false);
            for (int i = 0; i <= 20; i++)   // 10 frames a second up to the stop time
                plugin.RaiseSendImage(new SendImageArgs(png, t.AddMilliseconds(100 * i)));
            plugin.RaiseEndExport(true);
            try
            {
                // EndExport is awaited through the event, up to ten seconds, before success is
                // read.
                Assert.True(ended.WaitOne(10000));
                Assert.True(success);
                Assert.Equal(10u, manager.ExportFrameRate);
                // 2 seconds at 10 frames a second gives 20, so one of the 21 frames sent is not
                // exported.
                Assert.Equal(20, exported.Count);
            }
            finally
            {
                // Runs even when an assertion fails, so the export is always closed.
                manager.FinishExport(false);
            }
        }

        private class RecordingPlugin : VideoPlugin
        {
            /// <summary>
            /// Entries read "thumbs ids", "play vmsId camera" or "pause", in call order.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            public RecordingPlugin() : base(new VMSConnectionInfo()) { }

            public override event EventImageReadyEventHandler EventImageReady;
            public override event EventImageReadyEventHandler VideoFrameReady;
            public override event VMSConnectionErrorHandler VMSConnectionError;
            public override event EventHandler VMSConnectionSucceeded;
            public override event EventHandler GetThumbnailsFinished;
            public override event SendImageHandler SendImage;
            public override event EndExportHandler EndExport;
            public override event BaseVideoPlugin.Connection_MadeHandler Connection_Made;
            public override event BaseVideoPlugin.UpdateSensorImageHandler UpdateSensorImage;
            public override event BaseVideoPlugin.CameraListReadyHandler CameraListReady;

            /// <summary>
            /// Raising assumes a handler is attached, so the export manager must subscribe before
            /// these helpers are called.
            /// </summary>
            public void RaiseSendImage(SendImageArgs args) => SendImage(this, args);
            public void RaiseEndExport(bool success) => EndExport(this, new EndExportArgs(success));

            /// <summary>
            /// Sensor ids are joined with commas in the order the manager passes them.
            /// </summary>
            public override void GetThumbnails(List<ThumbnailQueryInfo> times) =>
                Calls.Add("thumbs " + string.Join(",", times.Select(q => q.SensorId)));
            public override void StartPlayback(int vmsId, string cameraId, DateTime start, DateTime finish) =>
                Calls.Add("play " + vmsId + " " + cameraId);
            public override void PausePlayback() => Calls.Add("pause");
            /// <summary>
            /// Exporting does nothing here; frames arrive only through RaiseSendImage.
            /// </summary>
            public override void ExportVideo(int vmsId, string cameraId, DateTime start, DateTime finish, DateTime offset, bool playMode) { }
            public override void FinishExport() { }
            public override void StopPlayback() { }
            public override void ResumePlayback() { }
            public override void StopThumbsSending() { }
            public override void UpdateSearchQueryStatus(bool isFinished) { }
            public override void SaveEventVideo(DateTime start, DateTime end, string fileName) { }
            public override void ShutdownPlugin() { }
            public override void RunPlayback(DateTime start, DateTime end, DateTime current) { }
            public override void Connect() { }
            public override void GetCameras() { }
            public override void GetCameraThumbnails() { }
            public override void GetCameraThumbnails(List<string> cameraList) { }
        }
    }
}
