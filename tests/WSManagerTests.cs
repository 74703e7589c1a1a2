/*
 * Runs the ViGatewayWrapper client against a GatewayServer.Server that loads GatewayServer.xml and
 * listens on a free loopback port. The tests cover login, failover to a secondary, notification
 * subscriptions, per-sensor metadata and timestamp conversion. xUnit builds a new class instance
 * for each test, so the constructor starts a fresh server and Dispose stops it. Tests in the
 * ViGatewayWrapper collection never run in parallel, as wrappers come from the static Instance
 * factory. Tests that subscribe shut the notification manager down in finally.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using WSManager;
using WSManager.ViGateway;
using Xunit;

namespace Tests
{
    /// <summary>The gateway client against the gateway stand-in (stubs/GatewayServer) on a free loopback port.</summary>
    [Collection("ViGatewayWrapper")]
    public class WSManagerTests : IDisposable
    {
        /// <summary>
        /// Each test instance picks its own port before the server is built on it.
        /// </summary>
        private readonly int _port = FreePort();
        private readonly GatewayServer.Server _server;

        public WSManagerTests()
        {
            _server = new GatewayServer.Server(_port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GatewayServer.xml"));
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
        }

        private static int FreePort()
        {
            // Binding to port 0 makes the OS assign a free port, which is read and then released
            // for the server to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private ViGatewayWrapper LogIn()
        {
            // Primary host and port only, no secondary, user admin/admin, and false for the last
            // argument. CheckUserAuthentication performs the actual login.
            ViGatewayWrapper wrapper = ViGatewayWrapper.Instance("127.0.0.1", null, _port.ToString(), null, "admin", "admin", false);
            wrapper.CheckUserAuthentication();
            return wrapper;
        }

        [Fact]
        public void CheckUserAuthentication_AcceptsThePasswordOfTheUserAndRefusesAnother()
        {
            Assert.True(LogIn().IsConnectedToPrimary);

            ViGatewayWrapper refused = ViGatewayWrapper.Instance("127.0.0.1", null, _port.ToString(), null, "admin", "wrong", false);
            // A wrong password surfaces as a WebException with ProtocolError status, an HTTP error
            // reply, and the wrapper is not marked connected.
            var error = Assert.Throws<WebException>(() => refused.CheckUserAuthentication());
            Assert.Equal(WebExceptionStatus.ProtocolError, error.Status);
            Assert.False(refused.IsConnectedToPrimary);
        }

        [Fact]
        public void CheckUserAuthentication_FailsOverToTheSecondaryWhenThePrimaryIsDown()
        {
            // The primary port comes from FreePort with nothing listening on it, so the primary
            // login fails. The wrapper must then fall over to the secondary on _port.
            ViGatewayWrapper wrapper = ViGatewayWrapper.Instance("127.0.0.1", "127.0.0.1", FreePort().ToString(), _port.ToString(), "admin", "admin", false);
            ServerConnectedArgs connected = null;
            wrapper.ServerConnected += (sender, args) => connected = args;

            wrapper.CheckUserAuthentication();

            Assert.True(wrapper.IsConnectedToSecondaryServer);
            Assert.False(wrapper.IsConnectedToPrimary);
            Assert.True(connected.IsConnected);
            Assert.False(connected.IsPrimary);
            // Calls now reach the secondary, whose system name is set by the server's XML.
            Assert.Equal("Stand-in gateway", wrapper.WSViGateway.SystemGetName());
        }

        [Fact]
        public void AddSubscription_RaisesTheNotificationTheGatewayQueues()
        {
            ViGatewayWrapper wrapper = LogIn();
            var received = new BlockingCollection<ServerNotificationEventArgs>();
            wrapper.ServerNotification += (sender, args) => received.Add(args);
            // Without any subscription ClientConnected2 returns false; after AddSubscription the
            // same call returns true.
            Assert.False(wrapper.ClientConnected2(ClientType.Begonia.ToString(), "admin", "1.0"));

            wrapper.AddSubscription(new[] { new NotificationId { Code = NotificationCode.EntityAdded, ObjectType = ObjectType.GeoMap } });
            try
            {
                Assert.True(wrapper.ClientConnected2(ClientType.Begonia.ToString(), "admin", "1.0"));
                var map = new GeoMap { Name = "Floor 1" };
                wrapper.WSViGateway.GeoMapAdd(ref map);

                ServerNotificationEventArgs notification;
                // The notification arrives asynchronously, so TryTake waits up to 20 seconds.
                Assert.True(received.TryTake(out notification, 20000));
                // The message must carry the id the gateway assigned to the new map, which
                // GeoMapAdd passes back through ref.
                Assert.Contains("ObjectId=\"" + map.Id + "\"", notification.Message);
                Assert.Equal(NotificationState.Raised, notification.State);
                Assert.InRange(notification.Timestamp, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
            finally
            {
                wrapper.ShutdownNotificationsManager();
            }
        }

        /// <summary>
        /// Adds a map and waits up to 20 seconds for a notification. It returns null if none
        /// arrives, which the callers assert against.
        /// </summary>
        private static ServerNotificationEventArgs AddMapAndTakeNotification(ViGatewayWrapper wrapper, BlockingCollection<ServerNotificationEventArgs> received)
        {
            var map = new GeoMap { Name = "Floor 1" };
            wrapper.WSViGateway.GeoMapAdd(ref map);
            ServerNotificationEventArgs notification;
            received.TryTake(out notification, 20000);
            return notification;
        }

        [Fact]
        public void AddSubscription_AfterAllSubscriptionsWereRemovedRaisesNotificationsAgain()
        {
            ViGatewayWrapper wrapper = LogIn();
            var received = new BlockingCollection<ServerNotificationEventArgs>();
            wrapper.ServerNotification += (sender, args) => received.Add(args);
            var ids = new[] { new NotificationId { Code = NotificationCode.EntityAdded, ObjectType = ObjectType.GeoMap } };

            wrapper.AddSubscription(ids);
            // Removing every subscription and then adding one again checks that notifications
            // resume after the manager has had nothing to watch.
            wrapper.RemoveSubscription(ids);
            wrapper.AddSubscription(ids);
            try
            {
                Assert.NotNull(AddMapAndTakeNotification(wrapper, received));
            }
            finally
            {
                wrapper.ShutdownNotificationsManager();
            }
            wrapper.RemoveSubscription(ids);
        }

        [Fact]
        public void AddSubscription_RaisesNotificationsOnceTheConnectionCheckHasRun()
        {
            ViGatewayWrapper wrapper = LogIn();
            var received = new BlockingCollection<ServerNotificationEventArgs>();
            wrapper.ServerNotification += (sender, args) => received.Add(args);
            wrapper.AddSubscription(new[] { new NotificationId { Code = NotificationCode.EntityAdded, ObjectType = ObjectType.GeoMap } });
            try
            {
                wrapper.StartConnectionCheckTimer();
                Thread.Sleep(3000);
                // A new instance stops this one's connection check, which has started the reconnect timer.
                ViGatewayWrapper.Instance("127.0.0.1", null, _port.ToString(), null, "admin", "admin", false);
                // Past the wait issued at subscription (5000 ms).
                Thread.Sleep(3000);
                Assert.NotNull(AddMapAndTakeNotification(wrapper, received));
            }
            finally
            {
                wrapper.ShutdownNotificationsManager();
            }
        }

        [Fact]
        public void WebServiceVideoManager_RaisesTheLatestMetadataOfEachSensor()
        {
            // Starts metadata for sensors 1 and 2. The handler keeps only the first non-empty
            // batch for each sensor and signals once both sensors have one.
            var manager = new WebServiceVideoManager(LogIn());
            var latest = new ConcurrentDictionary<uint, string>();
            var both = new ManualResetEventSlim();
            manager.MetaDataLatest += (sender, e) =>
            {
                if (e.MetaDataList.Count > 0)
                    latest.TryAdd(e.SensorId, string.Join("", e.MetaDataList));
                if (latest.Count == 2)
                    both.Set();
            };

            manager.AddSensorId(1, false);
            manager.AddSensorId(2, false);
            try
            {
                Assert.True(both.Wait(20000));
            }
            finally
            {
                // RemoveAll runs even when the wait times out, so no sensor is left polling after
                // the test.
                manager.RemoveAll();
            }
            // Sensor 1's batch must contain its own object and nothing tagged with sensor 2, so
            // batches are not mixed between sensors.
            Assert.Contains("ObjectId=\"103\"", latest[1]);
            Assert.DoesNotContain("SensorId=\"2\"", latest[1]);
            Assert.Contains("ObjectId=\"202\"", latest[2]);
        }

        [Fact]
        public void ConvertNotificationTimeStampToDateTime_ReadsMicrosecondsSinceTheEpoch()
        {
            // 1,500,000 microseconds is 1.5 seconds after the Unix epoch, and the converted value
            // is expected in local time.
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc).ToLocalTime(),
                WSNotificationManagerHelper.ConvertNotificationTimeStampToDateTime(1500000));
        }
    }
}
