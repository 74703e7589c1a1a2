/*
 * Runs the MilestoneCorporateConnector executable against VmsStandIn, a local server created per
 * test and disposed afterwards. It checks the files the connector writes into the test directory
 * for each mode: ws writes the token and cameras, wsrecorders lists recorders with their cameras,
 * and http saves the server's systeminfo.xml. A wrong argument count must print the usage text and
 * remove a stale result file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

namespace Tests
{
    public class MilestoneConnectorTests : IDisposable
    {
        private readonly VmsStandIn _server = new VmsStandIn();

        public void Dispose()
        {
            _server.Dispose();
        }

        private static string Output(string file)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
        }

        private void Connect(string mode)
        {
            VmsStandIn.Run("MilestoneCorporateConnector.exe", "DOM user pass 127.0.0.1 " + _server.Port + " " + mode);
        }

        [Fact]
        public void Ws_WritesTokenAndTheCamerasOfEveryRecorder()
        {
            Connect("ws");

            string[] lines = File.ReadAllLines(Output("MilestoneConnector.txt"));
            Assert.Equal("[Info]", lines[0]);
            // The token's text after its prefix varies between runs, so only its start is
            // compared. The cameras of all recorders follow in one list.
            Assert.StartsWith("Token=\"TOKEN#", lines[1]);
            Assert.Equal("TimeToLive=\"14400000000\"", lines[2]);
            Assert.Equal(new[] { "[Cameras]",
                "0106e2d9-e14b-4b0d-a6de-a09e469f0089=\"Entrance\"",
                "b03f1928-c6c8-4215-8912-3266585df091=\"Lobby PTZ\"",
                "e6dc6718-1666-4733-a8dc-b430268335a2=\"Parking\"" }, lines.Skip(3));
        }

        [Fact]
        public void WsRecorders_ListsEachRecorderAddressWithItsCameras()
        {
            Connect("wsrecorders");

            string rec = "REC:http://127.0.0.1:" + _server.Port + "/";
            Assert.Equal(new[] { rec, "CAM:0106e2d9-e14b-4b0d-a6de-a09e469f0089", "CAM:b03f1928-c6c8-4215-8912-3266585df091",
                rec, "CAM:e6dc6718-1666-4733-a8dc-b430268335a2" }, File.ReadAllLines(Output("MilestoneRecorders_127.0.0.1.txt")));
        }

        [Fact]
        public void Http_SavesTheServersSystemInfoXml()
        {
            Connect("http");

            // Fetches the page with the same credentials the connector was given, so the text can
            // be compared with the file the connector saved.
            string served = new WebClient { Credentials = new NetworkCredential("user", "pass") }.DownloadString(_server.Url + "/systeminfo.xml");
            Assert.Contains("<userok>yes</userok>", served);
            Assert.Equal(served, File.ReadAllText(Output("MilestoneConnector.xml")));
        }

        [Fact]
        public void WrongArgumentCount_PrintsUsageAndLeavesNoOldResult()
        {
            // Writes a stale result first, so its absence afterwards shows the connector deletes
            // it even when it stops on bad arguments.
            File.WriteAllText(Output("MilestoneConnector.txt"), "from an earlier run");

            string printed = VmsStandIn.Run("MilestoneCorporateConnector.exe", "DOM user pass 127.0.0.1");

            Assert.StartsWith("Error: 4 parameters received. Expected: 6 or 8", printed);
            Assert.Contains("Usage1: MilestoneCorporateConnector <Domain Name> <User> <Password>", printed);
            Assert.False(File.Exists(Output("MilestoneConnector.txt")));
        }
    }
}
