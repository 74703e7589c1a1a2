/*
 * Exercises the VMSAdapterPlugin end to end by creating a VMSGeneralPlugin through the plug-in
 * factory from a parameter XML, then initializing the adapter wrapper and calling InitializePlugin
 * with the same VMS id and XML. The wrapper returns 0 or a ServerMessages code, and the created
 * plug-in's IsConnected shows the outcome. Camera lists come back as ASCII XML in a
 * caller-supplied byte buffer. Connections share state across plug-ins: connecting one VMS leaves
 * the previously connected one disconnected.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using BaseVideoPlugin;
using MiraTia.Utils;
using VMSAdapterPlugin;
using Xunit;
using Factory = VideoPluginFactory.VideoPluginFactory;

namespace Tests
{
    /// <summary>
    /// Runs against the native adapter stand-in (stubs/VMSAdapter), whose VMS answers at 127.0.0.1.
    /// VMSGeneralPlugin's Connect and camera-list threads build EventImageDataEventArgs (a WPF
    /// ImageSource field) on their error paths, which Mono cannot load, so the connection is made
    /// through the plug-in's adapter wrapper as those threads make it.
    /// </summary>
    [Collection("VMSGeneralPlugin")] // its connection state is static: no parallel runs
    public class VMSAdapterPluginTests
    {
        /// <summary>
        /// The UltraIP type id, passed as a string to InitializePlugin and as a byte array to the
        /// camera-list call.
        /// </summary>
        private static readonly string Guid_ = VmsUtils.VAPUltraIP.ToString();

        /// <summary>
        /// The address is spliced in unescaped, and the port is fixed at 80.
        /// </summary>
        private static string Xml(string address) =>
            "<Parameters><Parameter Name=\"Image Server Address\" Value=\"" + address + "\" />" +
            "<Parameter Name=\"Image Server Port\" Value=\"80\" /></Parameters>";

        /// <summary>
        /// Registers the connection info under vmsId; each test later passes that same id to
        /// InitializePlugin.
        /// </summary>
        private static VMSGeneralPlugin Create(int vmsId, string address) =>
            (VMSGeneralPlugin)Factory.CreateVideoPlugin(PluginInfoParser.InitVmsConnectionInfo(Xml(address), VideoPluginType.UltraIP, vmsId));

        /// <summary>A VMS of the stand-in's VMSAdapter.txt at 127.0.0.1 that asks for a log-on.</summary>
        private static string LogOnXml(string port, string password) =>
            "<Parameters><Parameter Name=\"Image Server Address\" Value=\"127.0.0.1\" />" +
            "<Parameter Name=\"Image Server Port\" Value=\"" + port + "\" /><Parameter Name=\"User\" Value=\"operator\" />" +
            "<Parameter Name=\"Password\" Value=\"" + password + "\" /></Parameters>";

        /// <summary>
        /// Like Create, but takes the whole parameter XML, so the log-on parameters reach the
        /// plug-in unchanged.
        /// </summary>
        private static VMSGeneralPlugin CreateFrom(int vmsId, string xml) =>
            (VMSGeneralPlugin)Factory.CreateVideoPlugin(PluginInfoParser.InitVmsConnectionInfo(xml, VideoPluginType.UltraIP, vmsId));

        /// <summary>
        /// Returns the names of the VMS connected most recently, in document order.
        /// </summary>
        private static string[] CameraNames()
        {
            // The list must fit in 10000 bytes; bytes the adapter leaves unwritten stay zero,
            // which is why trailing NULs are trimmed before parsing.
            var buffer = new byte[10000];
            Assert.Equal(0, VMSAdapterWrapper.GetVMSCamerasListWrapper(VMSAdapterWrapper.StrToByteArray(Guid_), buffer.Length, buffer));
            return XDocument.Parse(Encoding.ASCII.GetString(buffer).TrimEnd('\0')).Descendants("camera").Select(c => (string)c.Attribute("name")).ToArray();
        }

        [Fact]
        public void ConnectsToTheAdapterListsItsCamerasAndReportsAFailedConnect()
        {
            VMSGeneralPlugin plugin = Create(200, "127.0.0.1");
            VMSAdapterWrapper adapter = VMSAdapterWrapper.Instance;

            // The adapter must be initialized before any InitializePlugin call.
            Assert.Equal(0, adapter.InitializeVMSAdapter());
            Assert.Equal(0, adapter.InitializePlugin(200, Guid_, Xml("127.0.0.1")));
            Assert.True(plugin.IsConnected);

            var buffer = new byte[10000];
            Assert.Equal(0, VMSAdapterWrapper.GetVMSCamerasListWrapper(VMSAdapterWrapper.StrToByteArray(Guid_), buffer.Length, buffer));
            var names = XDocument.Parse(Encoding.ASCII.GetString(buffer).TrimEnd('\0')).Descendants("camera").Select(c => (string)c.Attribute("name"));
            Assert.Equal(new[] { "Entrance", "Parking", "Lobby" }, names);

            // The host name cannot resolve, so the connect fails before any log-on is attempted.
            VMSGeneralPlugin unreachable = Create(201, "vms.invalid");
            // Both calls use the same type id, but plug-in 201's failure leaves plug-in 200's
            // earlier result out of this check.
            Assert.Equal(ServerMessages.VI_FAILED_TO_CONNECT, adapter.InitializePlugin(201, Guid_, Xml("vms.invalid")));
            Assert.False(unreachable.IsConnected);
        }

        [Fact]
        public void RefusesAWrongPassword()
        {
            string xml = LogOnXml("7001", "wrong");
            VMSGeneralPlugin plugin = CreateFrom(210, xml);
            VMSAdapterWrapper adapter = VMSAdapterWrapper.Instance;

            Assert.Equal(0, adapter.InitializeVMSAdapter());
            // The server is reached but refuses the password, so the code is VI_LOGIN_FAIL rather
            // than VI_FAILED_TO_CONNECT.
            Assert.Equal(ServerMessages.VI_LOGIN_FAIL, adapter.InitializePlugin(210, Guid_, xml));
            Assert.False(plugin.IsConnected);
        }

        [Fact]
        public void TwoVmsEachListTheirOwnCameras()
        {
            // Each port selects a different VMS in VMSAdapter.txt, with its own password.
            string north = LogOnXml("7001", "op-7001"), dock = LogOnXml("7002", "op-7002");
            VMSGeneralPlugin first = CreateFrom(211, north), second = CreateFrom(212, dock);
            VMSAdapterWrapper adapter = VMSAdapterWrapper.Instance;
            Assert.Equal(0, adapter.InitializeVMSAdapter());

            Assert.Equal(0, adapter.InitializePlugin(211, Guid_, north));
            Assert.True(first.IsConnected);
            Assert.False(second.IsConnected);
            Assert.Equal(new[] { "North", "South" }, CameraNames());

            Assert.Equal(0, adapter.InitializePlugin(212, Guid_, dock));
            Assert.True(second.IsConnected);
            // Connecting the second VMS drops the first, and the camera list switches to the
            // second VMS's single camera.
            Assert.False(first.IsConnected);
            Assert.Equal(new[] { "Dock" }, CameraNames());
        }

        [Fact]
        public void APasswordWithXmlMarksKeepsItsConnectionXmlWellFormed()
        {
            // The entities are already escaped, so the parameter XML parses, and ConnectionXml
            // must keep them escaped when it is rebuilt.
            CreateFrom(213, LogOnXml("7001", "a&amp;b&lt;&quot;c"));
            // A static, private field whose Value property holds a dictionary keyed by VMS id.
            object list = typeof(VMSGeneralPlugin).GetField("_vmsConnectionList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            object info = ((IDictionary)list.GetType().GetProperty("Value").GetValue(list))[213];
            string xml = (string)info.GetType().GetProperty("ConnectionXml").GetValue(info);

            // Parsing decodes the entities back to the raw characters, which shows they were
            // escaped exactly once.
            Assert.Equal("a&b<\"c", (string)XDocument.Parse(xml).Descendants("Parameter").Single(p => (string)p.Attribute("Name") == "Password").Attribute("Value"));
        }

        [Fact]
        public void GetClipDuration_ReadsTheClipThroughTheAdapter()
        {
            string clip = Path.GetTempFileName();
            try
            {
                // Builds an 88-byte AVI: RIFF size 80 covers "AVI " plus a 76-byte LIST, whose
                // size 68 covers "hdrl", "avih", the size field and the 56-byte main header.
                using (var w = new BinaryWriter(File.Create(clip)))
                {
                    w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(80); w.Write(Encoding.ASCII.GetBytes("AVI LIST")); w.Write(68);
                    w.Write(Encoding.ASCII.GetBytes("hdrlavih")); w.Write(56);
                    // The main header starts with 100000 microseconds per frame and puts 125 total
                    // frames in its fifth field, so 125 × 0.1 s gives the expected 12500 ms.
                    w.Write(100000); w.Write(0); w.Write(0); w.Write(0); w.Write(125); w.Write(new byte[36]);
                }
                // A file plug-in needs no connection XML, only an id and its type.
                VMSGeneralPlugin files = (VMSGeneralPlugin)Factory.CreateVideoPlugin(new VMSConnectionInfo { ID = 202, VideoPlugin_Type = VideoPluginType.FileVideoPlugin });

                Assert.Equal(TimeSpan.FromMilliseconds(12500), files.GetClipDuration(clip));
                // An unreadable path yields TimeSpan.Zero rather than an exception.
                Assert.Equal(TimeSpan.Zero, files.GetClipDuration(clip + ".missing"));
            }
            finally
            {
                // Runs even when an assertion fails, so no temporary file is left behind.
                File.Delete(clip);
            }
        }
    }
}
