/*
 * Runs the search control's queries end to end: each test gets a fresh WSQueryManager wired to a
 * gateway server started on its own port, and the manager's progress and result events are
 * collected into blocking queues that the test thread waits on with timeouts. Failures are made by
 * stopping the server mid-query or by giving the manager a new Wrapper built through the login.
 * ExportVideoTests, lower in the file, runs a clip export through an ExportVideoManagerBase
 * subclass fed by a plug-in subclass that pulls frames from the adapter on a thread of its own.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BaseVideoPlugin;
using LoginControl;
using MiraTia.Utils;
using RalleBex.Data;
using RalleBex.SearchControl;
using VideoPluginFactory;
using VMSAdapterPlugin;
using WPFUtils;
using WSManager;
using WSManager.ViGateway;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The search control's query logic: WSQueryManager against the gateway stand-in
    /// (stubs/GatewayServer) on a free loopback port, reporting through QueryProgressManager.
    /// </summary>
    [Collection("ViGatewayWrapper")]
    public class SearchControlTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test has its own port, shared by the server
        /// and the wrapper so that they meet.
        /// </summary>
        private readonly int _port = LoginControlTests.FreePort();
        private readonly GatewayServer.Server _server;
        private readonly BlockingCollection<QueryResultsEventArgs> _results = new BlockingCollection<QueryResultsEventArgs>();
        private readonly BlockingCollection<QueryExecutionStatusEventArgs> _progress = new BlockingCollection<QueryExecutionStatusEventArgs>();
        private readonly WSQueryManager _manager;

        public SearchControlTests()
        {
            _server = new GatewayServer.Server(_port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GatewayServer.xml"));
            _server.Start();
            ViGatewayWrapper wrapper = ViGatewayWrapper.Instance("127.0.0.1", null, _port.ToString(), null, "admin", "admin", false);
            wrapper.CheckUserAuthentication();
            var progressManager = new QueryProgressManager();
            progressManager.OnQueryProgressStatusMessage += (sender, args) => _progress.Add(args);
            _manager = new WSQueryManager(wrapper, progressManager, 30);
            _manager.QueryResultsReady += (sender, args) => _results.Add(args);
        }

        /// <summary>
        /// Stops the server after every test, including those that have already stopped it
        /// themselves.
        /// </summary>
        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// Builds a NEW_OBJECT query for sensor 1 over one UTC day of May 2024; day + 1 must still
        /// be a valid day, so day can be at most 30.
        /// </summary>
        private static MetadataQuery1 Query(ObjectClass objectClass, int day)
        {
            return new MetadataQuery1(new Query
            {
                StartDate = new DateTime(2024, 5, day, 0, 0, 0, DateTimeKind.Utc),
                EndDate = new DateTime(2024, 5, day + 1, 0, 0, 0, DateTimeKind.Utc),
                Sensors = new[] { new QuerySensor { SensorId = 1 } },
                Criteria = new QueryCriteria
                {
                    QueryType = QueryType.NEW_OBJECT,
                    Characteristics = new MetadataObjectCharacteristics { Classification = objectClass }
                }
            });
        }

        /// <summary>
        /// Waits up to 15 s for the next results event and insists on exactly
        /// MetaDataQueryResultsEventArgs, since Assert.IsType rejects subclasses.
        /// </summary>
        private MetaDataQueryResultsEventArgs NextResults()
        {
            QueryResultsEventArgs args;
            Assert.True(_results.TryTake(out args, 15000), "no query results");
            return Assert.IsType<MetaDataQueryResultsEventArgs>(args);
        }

        /// <summary>
        /// Enumerating a BlockingCollection reads a snapshot without removing items; the InProgress
        /// ticks are dropped because their count depends on timing, leaving only the start and end
        /// states.
        /// </summary>
        private QueryExecutionStatus[] ProgressStates()
        {
            return _progress.Select(p => p.ExecutionStatus).Where(s => s != QueryExecutionStatus.InProgress).ToArray();
        }

        [Fact]
        public void ExecuteMetadataQuery_HandsOnTheObjectsTheGatewayFinds()
        {
            _manager.ExecuteMetadataQuery(Query(ObjectClass.Person, 1));

            MetaDataQueryResultsEventArgs args = NextResults();
            Assert.Equal(QueryResultsState.Completed, args.QueryResultsState);
            Assert.True(args.IsFirstResults);
            Assert.Equal(ObjectClass.Person, args.Classifictaion);
            Assert.Equal(3u, args.ObjectsScanned);
            // Results come as pages of results, each with events holding objects; flattening them
            // gives the object ids in order: 101 and 103 for persons on day 1, out of 3 objects
            // scanned.
            ulong[] objects = args.QueryResult.SelectMany(page => page).SelectMany(r => r.Events).SelectMany(e => e.Objects).Select(o => o.ObjectId).ToArray();
            Assert.Equal(new ulong[] { 101, 103 }, objects);
            Assert.False(_manager.QueryStopped);
            Assert.Equal(new[] { QueryExecutionStatus.Started, QueryExecutionStatus.Finished }, ProgressStates());
        }

        [Fact]
        public void ExecuteMetadataQuery_WithNothingFoundCompletesWithNoResults()
        {
            _manager.ExecuteMetadataQuery(Query(ObjectClass.Any, 2));

            MetaDataQueryResultsEventArgs args = NextResults();
            Assert.Equal(QueryResultsState.Completed, args.QueryResultsState);
            // With no match the result list is empty, not null, and the scan count is still
            // reported.
            Assert.Empty(args.QueryResult);
            Assert.Equal(3u, args.ObjectsScanned);
        }

        [Fact]
        public void ExecuteMetadataQuery_EndsTheQueryWhenTheGatewayFails()
        {
            _manager.ExecuteMetadataQuery(Query(ObjectClass.Any, 1));
            // Results are first polled a second after the query is sent.
            _server.Stop();

            // Because the first poll fails, the manager delivers one results event with a null
            // QueryResult, marks itself stopped and ends the progress with Finished; the 1.5 s
            // wait checks that no later poll delivers anything more.
            MetaDataQueryResultsEventArgs args = NextResults();
            Assert.Null(args.QueryResult);
            Assert.True(_manager.QueryStopped);
            Assert.Equal(new[] { QueryExecutionStatus.Started, QueryExecutionStatus.Finished }, ProgressStates());
            Assert.False(_results.TryTake(out _, 1500));
        }

        [Fact]
        public void ExecuteMetadataQuery_AfterAQueryWithNoResponseReportsNoError()
        {
            _manager.ExecuteMetadataQuery(Query(ObjectClass.Person, 1));
            // A minute of unchanged polls sets this; results are first polled a second after the query is sent.
            _manager.NoResponse = true;
            // The first event carries the query's results; the next one reports QueryError 1 for
            // the missing response.
            NextResults();
            Assert.Equal(1u, NextResults().QueryError);

            // A new query must start with the error cleared: it completes with QueryError 0.
            _manager.ExecuteMetadataQuery(Query(ObjectClass.Person, 1));
            MetaDataQueryResultsEventArgs args = NextResults();
            Assert.Equal(QueryResultsState.Completed, args.QueryResultsState);
            Assert.Equal(0u, args.QueryError);
        }

        [Fact]
        public void ExecuteMetadataQuery_AfterARerunForOneSensorRefreshesTheResults()
        {
            // RefreshResults is true for a new query and false for a rerun of one sensor; the
            // third query checks that the rerun does not leave the flag off.
            _manager.ExecuteMetadataQuery(Query(ObjectClass.Person, 1));
            Assert.True(NextResults().RefreshResults);
            _manager.RunLastQueryForSensor(1);
            Assert.False(NextResults().RefreshResults);

            _manager.ExecuteMetadataQuery(Query(ObjectClass.Person, 1));
            Assert.True(NextResults().RefreshResults);
        }

        [Fact]
        public void RunLastQueryForSensor_KeepsAllSensorsOfTheStoredQueryWhenTheGatewayFails()
        {
            // The manager is given the caller's query object; after the rerun fails with the
            // gateway down, that same object must still list sensors 1 and 2, not only the rerun
            // one.
            MetadataQuery1 query = Query(ObjectClass.Person, 1);
            query.Query.Sensors = new[] { new QuerySensor { SensorId = 1 }, new QuerySensor { SensorId = 2 } };
            _manager.ExecuteMetadataQuery(query);
            _server.Stop();

            Assert.ThrowsAny<Exception>(() => _manager.RunLastQueryForSensor(1));
            Assert.Equal(new uint[] { 1, 2 }, query.Query.Sensors.Select(s => s.SensorId));
        }

        /// <summary>A new wrapper from the login, as 001 builds one on reconnect.</summary>
        private static ViGatewayWrapper Reconnect(int port)
        {
            return new LoginManager("127.0.0.1", null, port.ToString(), AppType.Begonia)
                .GetWSWrapper("127.0.0.1", null, port.ToString(), null, "admin", "admin", false);
        }

        [Fact]
        public void GetObjectTrailForMetadata_DeliversTheTrailAfterTheWrapperIsReplaced()
        {
            var trails = new BlockingCollection<ObjectTrailReceivedEventArgs>();
            _manager.ObjectTrailReceived += (sender, args) => trails.Add(args);
            // The wrapper is replaced before the trail is requested, so the trail has to come
            // through the new wrapper rather than the one the manager was built with.
            _manager.Wrapper = Reconnect(_port);

            // SearchResults asks on a thread of its own; without a reply the call never returns.
            new Thread(() => _manager.GetObjectTrailForMetadata(new List<Pair> { new Pair(new ulong[] { 102 }, 1) })) { IsBackground = true }.Start();

            ObjectTrailReceivedEventArgs trail;
            // The request runs on a background thread, so a call that never returns cannot keep
            // the test process alive; the 15 s wait turns it into a failure.
            Assert.True(trails.TryTake(out trail, 15000), "no trail");
            // The trail arrives keyed by 1, the second value of the Pair, and holds the single
            // object 102 that was asked for.
            Assert.Equal(102ul, trail.QueryResultObjectDictionary[1].Single().ObjectId);
        }

        [Fact]
        public void ExecuteStatisticsQuery_AfterASubmissionFailedDeliversTheNextQueryOnce()
        {
            Query query = Query(ObjectClass.Any, 1).Query;
            _server.Stop();
            // With the server stopped, the submission must throw to the caller.
            Assert.ThrowsAny<Exception>(() => _manager.ExecuteStatisticsQuery(query, 3600));

            // A second server on a fresh port and a new wrapper for it replace the dead
            // connection.
            int port = LoginControlTests.FreePort();
            var server = new GatewayServer.Server(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GatewayServer.xml"));
            server.Start();
            try
            {
                _manager.Wrapper = Reconnect(port);
                _manager.ExecuteStatisticsQuery(query, 3600);

                QueryResultsEventArgs args;
                Assert.True(_results.TryTake(out args, 15000), "no query results");
                Assert.Equal(3u, Assert.IsType<StatisticsQueryResultsEventArgs>(args).QueryCountResult.Single().Counts.Sum(c => c.Count));
                // Exactly one statistics event, totalling 3 counts, must arrive: the 1.5 s wait
                // checks that the failed submission does not also deliver results once a gateway
                // answers.
                Assert.False(_results.TryTake(out args, 1500));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void QueryProgressManager_CountsUpWhileRunningAndReportsHowItEnded()
        {
            var manager = new QueryProgressManager();
            var progress = new BlockingCollection<QueryExecutionStatusEventArgs>();
            manager.OnQueryProgressStatusMessage += (sender, args) => progress.Add(args);

            manager.Start();
            // Take blocks with no timeout, so a manager that raised nothing would hang the test;
            // Start raises Started at 0, then InProgress ticks each one higher than the last.
            QueryExecutionStatusEventArgs started = progress.Take(), first = progress.Take(), second = progress.Take();
            Assert.Equal(QueryExecutionStatus.Started, started.ExecutionStatus);
            Assert.Equal(0, started.Value);
            Assert.Equal(QueryExecutionStatus.InProgress, second.ExecutionStatus);
            Assert.Equal(first.Value + 1, second.Value);

            // Terminate keeps the progress reached; Stop reports it full.
            manager.Terminate();
            // The 300 ms pause gives the Terminated event time to arrive; Single then requires
            // exactly one, with its value between 2 and 99, neither reset to 0 nor forced to 100.
            Thread.Sleep(300);
            Assert.InRange(progress.Single(p => p.ExecutionStatus == QueryExecutionStatus.Terminated).Value, 2, 99);

            manager.Start();
            manager.Stop();
            // Restarting reports Started at 0 again, and Stop finishes at 100 at once, with
            // exactly one Finished across both runs.
            Assert.Equal(0, progress.Last(p => p.ExecutionStatus == QueryExecutionStatus.Started).Value);
            Assert.Equal(100, progress.Single(p => p.ExecutionStatus == QueryExecutionStatus.Finished).Value);
        }
    }

    /// <summary>
    /// Video export of a recorded file into an AVI. ExportVideoManager needs ObjectMetaData objects
    /// (WPF-typed fields) and VMSGeneralPlugin's export connects and queues its frames through WPF
    /// types, so neither runs under Mono: the export runs through ExportVideoManagerBase and 016's
    /// export manager, fed by the plug-in's file connection playing the clip from the adapter
    /// stand-in (stubs/VMSAdapter) as the plug-in's export thread asks for it.
    /// </summary>
    [Collection("VMSGeneralPlugin")]
    public class ExportVideoTests
    {
        /// <summary>
        /// Exports one 4-second range of a file camera: GetExportRange gives a range only for index
        /// 0, and GetTrackedObjects returns null, so no object overlays are supplied.
        /// </summary>
        private class ClipExport : ExportVideoManagerBase
        {
            public string Clip;
            public DateTime Start;

            protected override string CameraId { get { return "file:///" + Clip; } }
            protected override TimeSpan ExportTime { get { return TimeSpan.FromSeconds(4); } }
            protected override bool GetExportRange(int index, out DateTime start, out DateTime end)
            {
                start = Start;
                end = Start.AddSeconds(4);
                return index == 0;
            }
            protected override IEnumerable<ObjectMetaData> GetTrackedObjects(DateTime frameTime) { return null; }
        }

        /// <summary>
        /// A VMSGeneralPlugin whose ExportVideo plays the recording through the adapter: frames are
        /// copied out of Buffer_ by size and stamped as start plus the callback's seconds, and
        /// EndExport reports success when the adapter call returns 0.
        /// </summary>
        private class FileExportPlugin : VMSGeneralPlugin
        {
            /// <summary>
            /// One buffer reused for every frame; each callback copies its first size bytes out
            /// before the next frame can overwrite them.
            /// </summary>
            private readonly byte[] Buffer_ = new byte[100000];

            public FileExportPlugin() : base(new VMSConnectionInfo { VideoPlugin_Type = VideoPluginType.VIRTUALSITE_PLUGIN }) { }

            public override event SendImageHandler SendImage;
            public override event EndExportHandler EndExport;

            public override void ExportVideo(int vmsId, string cameraId, DateTime start, DateTime finish, DateTime offset, bool playMode)
            {
                VMSAdapterWrapper.Instance.InitializeVMSAdapter();
                VMSAdapterWrapper.Instance.InitializePlugin(vmsId, VmsUtils.VAPFilePlugin.ToString(), string.Empty);
                OnNewFrameCallbackDelegate onFrame = (size, ts, id) => SendImage(this, new SendImageArgs(Buffer_.Take((int)size).ToArray(), start.AddSeconds(ts)));
                // The adapter call runs on its own thread, so ExportVideo returns without waiting
                // for the frames.
                new Thread(() =>
                {
                    int result = VMSAdapterWrapper.GetRecordedFramesWrapper(VMSAdapterWrapper.StrToByteArray(VmsUtils.VAPFilePlugin.ToString()), 1,
                        VMSAdapterWrapper.StrToByteArray(cameraId), 0, (finish - start).TotalSeconds, Buffer_, (uint)Buffer_.Length, onFrame);
                    EndExport(this, new EndExportArgs(result == 0));
                }).Start();
            }
        }

        [Fact]
        public void ExportVideo_WritesTheFramesOfARecordedClipIntoAnAvi()
        {
            string clip = Path.GetTempFileName(), avi = Path.GetTempFileName();
            try
            {
                // The manager for files, as SearchResults builds it: its one plug-in under the default id.
                var files = new VideoPluginManager(new FileExportPlugin(), 0);
                var export = new ClipExport { Clip = clip, Start = new DateTime(2024, 5, 1, 12, 0, 0), VideoFileName = avi };
                var ended = new BlockingCollection<bool>();
                export.EndExport += (sender, args) => ended.Add(args.Success);

                export.Init(files, 7);
                export.StartVideoExport(false);

                bool success;
                // EndExport is raised from the plug-in's thread; 20 s bounds the wait so a stuck
                // export fails instead of hanging.
                Assert.True(ended.TryTake(out success, 20000), "the export did not end");
                Assert.True(success);
                byte[] file = File.ReadAllBytes(avi);
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(file, 0, 4));
                // The main header: 4 s at the measured 10 frames a second, each 64 x 48 as the clip's.
                Assert.Equal(new[] { 40, 64, 48 }, new[] { 48, 64, 68 }.Select(at => BitConverter.ToInt32(file, at)));
            }
            finally
            {
                File.Delete(clip);
                File.Delete(avi);
            }
        }
    }
}
