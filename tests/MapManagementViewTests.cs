using System;
using System.IO;
using System.Linq;
using System.Threading;
using MapManagementView;
using WSManager;
using WSManager.ViGateway;
using Xunit;

namespace Tests
{
    /// <summary>The map screen's gateway calls (MapsDataManager) against the gateway stand-in.</summary>
    [Collection("ViGatewayWrapper")]
    public class MapManagementViewTests : IDisposable
    {
        private readonly int _port = LoginControlTests.FreePort();
        private readonly GatewayServer.Server _server;

        public MapManagementViewTests()
        {
            _server = new GatewayServer.Server(_port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GatewayServer.xml"));
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
        }

        [Fact]
        public void LoadMapsFromWS_RaisesMapsLoadedWithTheGatewaysMaps()
        {
            ViGatewayWrapper wrapper = ViGatewayWrapper.Instance("127.0.0.1", null, _port.ToString(), null, "admin", "admin", false);
            var map = new GeoMap { Name = "Floor 1", MapImage = new byte[] { 1, 2, 3 } };
            // The map is passed by ref, and its Id is read afterwards to pick it out of the loaded
            // list, which may hold other maps.
            wrapper.WSViGateway.GeoMapAdd(ref map);
            var manager = new MapsDataManager(wrapper);
            GeoMapsEventArgs loaded = null;
            var done = new ManualResetEventSlim();
            manager.MapsLoaded += e => { loaded = e; done.Set(); };
            // Handlers are attached before RegisterEvents and the load, so an event raised at once
            // is not missed.
            manager.RegisterEvents();

            manager.LoadMapsFromWS();

            Assert.True(done.Wait(20000));
            GeoMap received = Assert.Single(loaded.Maps, m => m.Id == map.Id);
            Assert.Equal("Floor 1", received.Name);
            Assert.Equal(new byte[] { 1, 2, 3 }, received.MapImage);
        }

        [Fact]
        public void LoadMapsFromWS_ReportsTheLoadErrorWhenTheGatewayIsDown()
        {
            ViGatewayWrapper wrapper = ViGatewayWrapper.Instance("127.0.0.1", null, LoginControlTests.FreePort().ToString(), null, "admin", "admin", false);
            var manager = new MapsDataManager(wrapper);
            MapManagementView.ErrorEventArgs error = null;
            var done = new ManualResetEventSlim();
            manager.DisplayError += e => { error = e; done.Set(); };
            // MapsLoaded also releases the wait, so a load that does not fail ends the wait early.
            // In that case error stays null and the assertion below fails at once instead of
            // timing out.
            manager.MapsLoaded += e => done.Set();
            manager.RegisterEvents();

            manager.LoadMapsFromWS();

            Assert.True(done.Wait(20000));
            Assert.Equal("Error reading maps", error.Error);
        }
    }
}
