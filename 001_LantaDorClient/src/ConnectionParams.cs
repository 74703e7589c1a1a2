namespace LantaDor.Client
{
    /// <summary>
    /// The gateway connection a login used; reconnects log in again with it.
    /// </summary>
    public class ConnectionParams
    {
        public string ServerAddress { get; private set; }
        public string ServerPort { get; private set; }
        public string User { get; private set; }
        public string Password { get; private set; }
        public bool IsWindowsAutehnication { get; private set; }

        public ConnectionParams(string serverAddress, string serverPort, string user, string password, bool winAuth)
        {
            ServerAddress = serverAddress;
            ServerPort = serverPort;
            User = user;
            Password = password;
            IsWindowsAutehnication = winAuth;
        }
    }
}
