using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LoginControl;
using RalleBex.Data;
using RalleBex.SearchControl;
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

        public void Dispose()
        {
            _server.Stop();
        }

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

        private MetaDataQueryResultsEventArgs NextResults()
        {
            QueryResultsEventArgs args;
            Assert.True(_results.TryTake(out args, 15000), "no query results");
            return Assert.IsType<MetaDataQueryResultsEventArgs>(args);
        }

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
            Assert.Empty(args.QueryResult);
            Assert.Equal(3u, args.ObjectsScanned);
        }

        [Fact]
        public void ExecuteMetadataQuery_EndsTheQueryWhenTheGatewayFails()
        {
            _manager.ExecuteMetadataQuery(Query(ObjectClass.Any, 1));
            // Results are first polled a second after the query is sent.
            _server.Stop();

            MetaDataQueryResultsEventArgs args = NextResults();
            Assert.Null(args.QueryResult);
            Assert.True(_manager.QueryStopped);
            Assert.Equal(new[] { QueryExecutionStatus.Started, QueryExecutionStatus.Finished }, ProgressStates());
            Assert.False(_results.TryTake(out _, 1500));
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
            _manager.Wrapper = Reconnect(_port);

            // SearchResults asks on a thread of its own; without a reply the call never returns.
            new Thread(() => _manager.GetObjectTrailForMetadata(new List<Pair> { new Pair(new ulong[] { 102 }, 1) })) { IsBackground = true }.Start();

            ObjectTrailReceivedEventArgs trail;
            Assert.True(trails.TryTake(out trail, 15000), "no trail");
            Assert.Equal(102ul, trail.QueryResultObjectDictionary[1].Single().ObjectId);
        }

        [Fact]
        public void ExecuteStatisticsQuery_AfterASubmissionFailedDeliversTheNextQueryOnce()
        {
            Query query = Query(ObjectClass.Any, 1).Query;
            _server.Stop();
            Assert.ThrowsAny<Exception>(() => _manager.ExecuteStatisticsQuery(query, 3600));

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
            QueryExecutionStatusEventArgs started = progress.Take(), first = progress.Take(), second = progress.Take();
            Assert.Equal(QueryExecutionStatus.Started, started.ExecutionStatus);
            Assert.Equal(0, started.Value);
            Assert.Equal(QueryExecutionStatus.InProgress, second.ExecutionStatus);
            Assert.Equal(first.Value + 1, second.Value);

            // Terminate keeps the progress reached; Stop reports it full.
            manager.Terminate();
            Thread.Sleep(300);
            Assert.InRange(progress.Single(p => p.ExecutionStatus == QueryExecutionStatus.Terminated).Value, 2, 99);

            manager.Start();
            manager.Stop();
            Assert.Equal(0, progress.Last(p => p.ExecutionStatus == QueryExecutionStatus.Started).Value);
            Assert.Equal(100, progress.Single(p => p.ExecutionStatus == QueryExecutionStatus.Finished).Value);
        }
    }
}
