/*
 * Carries the login credentials and server connection values as public fields of an event
 * argument. The parameterless constructor leaves every field at its default. The full constructor
 * fills the credential, address, port and mode fields but not QueryFile, RunQuery,
 * CurrentUserAuthentication or AuthenticationType, which callers must set directly.
 */
using System;

namespace LoginControl
{
    public class ServerSettingsEventArgs : EventArgs
    {
        public string UserName;
        public string UserPassword;
        public string ServerAddress;
        public string SecondaryServerAddress;
        public string ServerPort;
        public string GatewayPort;
        public string QueryFile;
        public bool CurrentUserAuthentication;
        public bool RunQuery;
        public string SecondaryServerPort;
        public int AuthenticationType;
        public string ExecMode;        

        public ServerSettingsEventArgs()
        {
        }

        public ServerSettingsEventArgs(string userName, string userPassword, string serverAddress, string secondaryServerAddress, string serverPort, string gatewayPort, string secondaryServerPort, string execMode)
        {
            UserName = userName;
            UserPassword = userPassword;
            ServerAddress = serverAddress;
            ServerPort = serverPort;
            GatewayPort = gatewayPort;
            SecondaryServerAddress = secondaryServerAddress;
            SecondaryServerPort = secondaryServerPort;
            ExecMode = execMode;
        }
    }
}
