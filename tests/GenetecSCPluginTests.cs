using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BaseVideoPlugin;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs against the SDK stand-in (stubs/Genetec.Sdk), whose directory (GenetecDirectory.xml)
    /// accepts admin/admin at 127.0.0.1.
    /// </summary>
    public class GenetecSCPluginTests
    {
        private static GenetecSCPlugin.GenetecSCPlugin Create(string password) =>
            new GenetecSCPlugin.GenetecSCPlugin(PluginInfoParser.InitVmsConnectionInfo(
                "<Parameters><Parameter Name=\"Genetec Server Address\" Value=\"127.0.0.1\" />" +
                "<Parameter Name=\"User\" Value=\"admin\" /><Parameter Name=\"Password\" Value=\"" + password + "\" />" +
                "<Parameter Name=\"Genetec Server Edition\" Value=\"Security Center\" /></Parameters>",
                VideoPluginType.GenetecSC, 300));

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

        [Fact]
        public void RefusedLogOnReportsNoConnection()
        {
            var plugin = Create("wrong");
            Assert.False(ConnectAndWait(plugin));
            Assert.False(plugin.IsConnected);
        }
    }
}
