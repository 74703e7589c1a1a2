using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LoginControl;
using WPFUtils;
using WSManager;
using Xunit;

namespace Tests
{
    /// <summary>The login (LoginManager.GetWSWrapper) against the gateway stand-in on a free loopback port.</summary>
    [Collection("ViGatewayWrapper")]
    public class LoginControlTests : IDisposable
    {
        private readonly int _port = FreePort();
        private readonly GatewayServer.Server _server;
        private readonly LoginManager _loginManager;

        public LoginControlTests()
        {
            _server = new GatewayServer.Server(_port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GatewayServer.xml"));
            _server.Start();
            _loginManager = new LoginManager("127.0.0.1", null, _port.ToString(), AppType.Begonia);
        }

        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// Binding to port 0 makes the system choose an unused port. The listener is stopped at
        /// once, so nothing listens on the returned port, and the tests also use such a port to
        /// stand for a server that is down.
        /// </summary>
        internal static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private ViGatewayWrapper LogIn(string secondaryHost, string port, string secondaryPort, string password, out bool authenticationFailed)
        {
            return _loginManager.GetWSWrapper("127.0.0.1", secondaryHost, port, secondaryPort, "operator", password, false, true, out authenticationFailed);
        }

        [Fact]
        public void GetWSWrapper_LogsInOnThePrimaryAndLoadsTheUser()
        {
            bool authenticationFailed;
            ViGatewayWrapper wrapper = LogIn(null, _port.ToString(), null, "operator", out authenticationFailed);

            Assert.NotNull(wrapper);
            Assert.True(wrapper.IsConnectedToPrimary);
            Assert.Equal("operator", _loginManager.User.Name);
            Assert.Equal("operator", _loginManager.User.Password);
            Assert.False(authenticationFailed);
        }

        [Fact]
        public void GetWSWrapper_FallsBackToTheSecondaryWhenThePrimaryIsDown()
        {
            bool authenticationFailed;
            ViGatewayWrapper wrapper = LogIn("127.0.0.1", FreePort().ToString(), _port.ToString(), "operator", out authenticationFailed);

            Assert.NotNull(wrapper);
            Assert.True(wrapper.IsConnectedToSecondaryServer);
            Assert.Equal(wrapper.SecondaryUrl, wrapper.WSViGateway.Url);
            Assert.Equal("operator", _loginManager.User.Name);
        }

        [Fact]
        public void GetWSWrapper_TellsRejectedCredentialsFromAnUnreachableServer()
        {
            bool authenticationFailed;
            // A reachable server that refuses the password must set authenticationFailed. An
            // unreachable server also returns null, but with the flag left false.
            Assert.Null(LogIn(null, _port.ToString(), null, "wrong", out authenticationFailed));
            Assert.True(authenticationFailed);

            Assert.Null(LogIn(null, FreePort().ToString(), null, "operator", out authenticationFailed));
            Assert.False(authenticationFailed);
        }
    }
}
