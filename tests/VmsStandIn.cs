using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
    /// <summary>The VMS server stand-in (stubs/VmsServer) running on a free loopback port, and the
    /// Mono runs of the programs copied next to the tests.</summary>
    internal sealed class VmsStandIn : IDisposable
    {
        private readonly Process _process;
        public readonly int Port;

        public VmsStandIn(string serverType = "")
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _process = Start("VmsServer.exe", Port + " " + serverType);
            _process.StandardOutput.ReadLine(); // "VMS stand-in listening on ..."
        }

        public string Url { get { return "http://127.0.0.1:" + Port; } }

        public static Process Start(string exe, string arguments)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        /// <summary>Runs a program to its end and gives what it printed.</summary>
        public static string Run(string exe, string arguments)
        {
            using (Process process = Start(exe, arguments))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public void Dispose()
        {
            _process.Kill();
            _process.Dispose();
        }
    }
}
