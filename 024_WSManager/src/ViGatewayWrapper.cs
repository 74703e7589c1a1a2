/*
 * Wraps one or two ViGateway web-service proxies, a primary and an optional secondary, behind one
 * shared instance that tracks which server is reachable and raises ServerConnected whenever that
 * changes. Instance builds a fresh wrapper under a lock, and StartConnectionCheckTimer must then
 * be called so the 2-second timer begins polling. Each tick probes the primary with SystemGetName,
 * tries the secondary only when neither server is marked connected, and re-probes the secondary
 * while the primary stays down. WSViGateway hands out the secondary proxy while it is marked
 * connected and the primary otherwise. Notifications flow through a lazily created
 * WSNotificationManager whose timer is paused during each probe and which is torn down on every
 * disconnect.
 */
using System;
using System.Net;
using MiraTia.Utils;
using WSManager.ViGateway;
using log4net;
using System.Timers;

namespace WSManager
{
    public sealed class ViGatewayWrapper
    {
        /// <summary>
        /// Logger for this type; unlike the singleton members it is created per instance.
        /// </summary>
        private ILog s_log = LogManager.GetLogger(typeof(ViGatewayWrapper));

        // connection timer
        private Timer ConnectToWebServiceTimer_;

        /// <summary>
        /// Created on the first AddSubscription against whichever proxy WSViGateway returns at that
        /// moment, and set back to null by ShutdownNotificationsManager, so a subscription after a
        /// failover builds a new manager against the current server.
        /// </summary>
        private WSNotificationManager NotificationsManager;
        /// <summary>
        /// Static lock that serializes creation of the shared instance in Instance.
        /// </summary>
        private static object syncRoot = new Object();
        /// <summary>
        /// Normally changed through SetAsConnected and SetAsDisConnected, which raise
        /// ServerConnected only on a real transition, so repeated probes with the same result stay
        /// silent.
        /// </summary>
        private bool _isConnectedToPrimary;
        private bool _isConnectedToSecondary;

        /// <summary>
        /// Fixed account names used by the role lookup in SetCredentials; the matched user's Type
        /// picks which of the two becomes the gateway's credential.
        /// </summary>
        const string AdminUser = "ViAgentInternalUser";
        const string LoginUser = "ViAgentInternalLoginUser";

        #region Connected to server event 
        public event ServerConnectedEventHandler ServerConnected;
        #endregion ServerConnected

        #region Server notification  event
        public event ServerNotificationHandler ServerNotification;
        #endregion ServerNotification

        #region Members
        /// <summary>
        /// Reading this property increments the shared counter before returning it, so every read
        /// yields a new value; for example, after the counter is seeded with 1000, two reads give
        /// 1001 and then 1002. The setter overwrites the counter, and because the counter is static
        /// all wrapper instances share one sequence.
        /// </summary>
        public long NextUserState { get { return userStateCounter_ = userStateCounter_ + 1; } set {userStateCounter_ = value;}}   
        private static long userStateCounter_ = 0;
        /// <summary>
        /// Returns the last value handed out by NextUserState without advancing it.
        /// </summary>
        public long CurrentUserState { get { return userStateCounter_; } }
        #endregion Members

        #region User info params
        public string WSUserName { get; set; }
        public string WSPassword { get; set; }
        public bool WSIsCurrentWindowsUser { get; set; }
        /// <summary>
        /// Proxy that callers should use: the secondary while it is marked connected, otherwise the
        /// primary, even if the primary is currently unreachable.
        /// </summary>
        public ViGateway.ViGateway WSViGateway { get { return _isConnectedToSecondary ? SecondaryWSViGateway : PrimaryWSViGateway; } }
        public ViGateway.ViGateway PrimaryWSViGateway { get; set; }
        public ViGateway.ViGateway SecondaryWSViGateway { get; set; }
        #endregion

        #region server params
        public string WSPort { get; set; }
        public string WSPort2 { get; set; }
        public string Host { get; set; }
        public string SecondaryHost { get; set; }

        public string PrimaryUrl { get { return "http://" + Host + ":" + WSPort + "/"; } }
        public string SecondaryUrl
        {
            get
            {
                // Both parts are required; if either is missing there is no secondary URL, which
                // HasSecondaryServer and CheckUserAuthentication treat as no secondary configured.
                if (!string.IsNullOrEmpty(SecondaryHost) && !string.IsNullOrEmpty(WSPort2))
                {
                    return "http://" + SecondaryHost + ":" + WSPort2 + "/";
                }
                return null;
            }
        }

        #endregion
        public bool IsConnectedToPrimary { get { return _isConnectedToPrimary; } }
        public bool IsConnectedToSecondaryServer { get { return _isConnectedToSecondary; } }
        /// <summary>
        /// A secondary counts only when its URL differs from the primary's, so configuring the same
        /// host and port twice disables failover.
        /// </summary>
        public bool HasSecondaryServer { get { return !string.IsNullOrEmpty(SecondaryUrl) && SecondaryUrl != PrimaryUrl; } }
        #region C'tor d'tor
        private ViGatewayWrapper(string serverHost, string port, string userName, string userPassword, bool isCurrentUserAuthentication, bool noSecondary)
        {
            try
            {
                // Sets the process-wide cap on concurrent HTTP connections per endpoint, which
                // affects every web request made in the process, not just these proxies.
                System.Net.ServicePointManager.DefaultConnectionLimit = 12;
                
                WSUserName = userName;
                WSPassword = userPassword;
                WSIsCurrentWindowsUser = isCurrentUserAuthentication;

                WSPort = port;
                Host = serverHost;

                PrimaryWSViGateway = new ViGateway.ViGateway
                {
                    Url = PrimaryUrl,
                    PreAuthenticate = true,
                    Credentials = new NetworkCredential(WSUserName, WSPassword)
                };
                // For a domain-qualified name, this may replace the credential set in the
                // initializer once directory authentication succeeds; for a plain name it
                // reapplies the same name and password.
                SetCredentials(PrimaryWSViGateway);
                
                var random = new Random();
                // Seeds the shared counter with a random value from 0 to int.MaxValue - 1; the
                // next NextUserState read returns that value plus one.
                NextUserState = random.Next(0, int.MaxValue);
            }
            catch (Exception ex)
            {
                s_log.Error(ex.Message);
                if (noSecondary)
                    throw;
            }

            // Created but not started; StartConnectionCheckTimer must be called. Elapsed fires on
            // a thread-pool thread every 2000 ms, and the handler disables the timer while it runs
            // so ticks do not pile up during slow probes.
            ConnectToWebServiceTimer_ = new Timer(2000);
            ConnectToWebServiceTimer_.Elapsed += ConnectToWebServiceTimer__Elapsed;
        }

        public void StartConnectionCheckTimer()
        {
            if (ConnectToWebServiceTimer_ != null)
            {
                ConnectToWebServiceTimer_.Start();
            }
        }

        /// <summary>
        /// Reuses an existing secondary proxy instead of recreating it, refreshes its credentials,
        /// and marks it connected only if a SystemGetName probe succeeds. Any exception is logged,
        /// clears the secondary flag and is rethrown; the timer tick swallows it, while
        /// CheckUserAuthentication lets it reach the caller.
        /// </summary>
        private void InitSecondaryServer()
        {
            try
            {
                s_log.Debug(string.Format("Connecting to secondary web server {0}", SecondaryUrl));
                if (SecondaryWSViGateway == null)
                {
                    SecondaryWSViGateway = new ViGateway.ViGateway
                    {
                        Url = SecondaryUrl,
                        PreAuthenticate = true,
                        Credentials = new NetworkCredential(WSUserName, WSPassword)
                    };
                }
                SetCredentials(SecondaryWSViGateway);
                if (ConnectedToWebservice(SecondaryWSViGateway))
                {
                    SetAsConnected(SecondaryWSViGateway);
                    s_log.Debug("Connected to secondary web server");
                }
                else
                {
                    s_log.Debug("Failed connecting to secondary web server");
                }
            }
            catch (Exception ex)
            {
                _isConnectedToSecondary = false;
                s_log.Error("Failed Connecting to secondary web server", ex);
                throw;
            }
        }

        /// <summary>
        /// Used by Instance to halt the previous wrapper's connection checks before replacing it.
        /// </summary>
        private void Stop()
        {
            if (ConnectToWebServiceTimer_ != null)
            {
                ConnectToWebServiceTimer_.Stop();
            }
        }

        void SetCredentials(ViGateway.ViGateway gateway)
        {
            var userIdSplit = WSUserName.IndexOf(@"\",StringComparison.Ordinal);

            if (userIdSplit < 0) //not signed with domain
            {
                gateway.Credentials = new NetworkCredential(WSUserName, WSPassword);
            }
            else
            {
                var user = WSUserName.Substring(userIdSplit+1);
                var domain = WSUserName.Substring(0, userIdSplit);
                SetCredentials(gateway,user, domain, WSIsCurrentWindowsUser);
            }
        }

        /// <summary>
        /// Verifies the account against the directory, either for the current Windows session or
        /// with the stored password, and returns without changing anything if that fails. On
        /// success it connects to the same URL with the admin account, lists all users, and for
        /// each entry whose Properties equal 1 and whose Name the directory says the user belongs
        /// to, assigns the target gateway one of the two internal credentials.
        /// </summary>
        void SetCredentials(ViGateway.ViGateway gateway, string user, string domain, bool isCurrentUserAuthentication)
        {
            if (isCurrentUserAuthentication)
            {
                var isAuntentication = ActiveDirectoryManager.AuthenticateAccount(user, domain);
                if (isAuntentication == false)
                    return;
            }
            else
            {
                var isAuntentication = ActiveDirectoryManager.Authenticate(user, WSPassword, domain);
                if (isAuntentication == false)
                    return;
            }

            var gatewayConnectingWithAdmin = new ViGateway.ViGateway();

            gatewayConnectingWithAdmin.Url = gateway.Url;
            gatewayConnectingWithAdmin.PreAuthenticate = true;
            gatewayConnectingWithAdmin.Credentials = new NetworkCredential(AdminUser, AdminUser);

            var connected = false;
            int count = 0;
            // The connection-check timer is turned off while the gateway's credentials are being
            // looked up and replaced.
            if (ConnectToWebServiceTimer_ != null)
            {
                ConnectToWebServiceTimer_.Enabled = false;
            }

            // Repeats the user lookup until a matching entry is found. count rises once per pass,
            // so from the seventh pass on (count above 5) a listed entry without Properties 1
            // raises a plain Exception, and a ConnectFailure is no longer retried. Any other
            // WebException is rethrown at once. The connection-check and notification timers are
            // restarted before each throw.
            do
            {
                try
                {
                    var usersList = gatewayConnectingWithAdmin.UserGetAll();

                    foreach (var wsUser in usersList)
                    {
                        if (wsUser.Properties == 1)
                        {
                            if (ActiveDirectoryManager.IsUserBelongsToSID(user, wsUser.Name))
                            {
                                // Basic-type entries map to AdminUser and all others to LoginUser;
                                // a later match in the same list overwrites an earlier one.
                                gateway.Credentials = wsUser.Type == UserType.Basic
                                                        ? new NetworkCredential(AdminUser, AdminUser)
                                                        : new NetworkCredential(LoginUser, LoginUser);
                                connected = true;
                            }
                        }
                        else if (count > 5)
                        {
                            if (ConnectToWebServiceTimer_ != null)
                            {
                                ConnectToWebServiceTimer_.Enabled = true;
                            }
                            if (NotificationsManager != null)
                            {
                                NotificationsManager.StartTimer();
                            }
                            throw new Exception();
                        }
                    }
                }
                catch (WebException ex)
                {
                    if (ex.Status != WebExceptionStatus.ConnectFailure || count > 5)
                    {
                        if (ConnectToWebServiceTimer_ != null)
                        {
                            ConnectToWebServiceTimer_.Enabled = true;
                        }
                        if (NotificationsManager != null)
                        {
                            NotificationsManager.StartTimer();
                        }
                        throw;
                    }
                }
                count += 1;
            } while (!connected);
        }

        /// <summary>
        /// Finalizer: tears down the notification manager on the finalizer thread, at a time the
        /// garbage collector chooses.
        /// </summary>
        ~ViGatewayWrapper()
        {
            ShutdownNotificationsManager();
        }
        #endregion

        /// <summary>
        /// One connection check. It pauses both timers and probes the primary, preferring it and
        /// dropping the secondary whenever the primary answers. If neither server is marked
        /// connected and a distinct secondary exists, it tries to bring the secondary up; if only
        /// the secondary is up, it re-probes it. Example: primary down and secondary answering sets
        /// the secondary flag, so WSViGateway switches over; a later tick where the primary answers
        /// disconnects the secondary and connects the primary.
        /// </summary>
        private void ConnectToWebServiceTimer__Elapsed(object sender, ElapsedEventArgs e)
        {
            ConnectToWebServiceTimer_.Enabled = false;
            if (NotificationsManager != null)
            {
                NotificationsManager.StopTimer();
            }

            if (ConnectedToWebservice(PrimaryWSViGateway))
            {
                if (_isConnectedToSecondary)
                {
                    // SetAsDisConnected also discards the notification manager, so the next
                    // subscription binds to the primary.
                    SetAsDisConnected(SecondaryWSViGateway);
                }
                SetAsConnected(PrimaryWSViGateway);
            }
            else if (_isConnectedToPrimary)
            {
                SetAsDisConnected(PrimaryWSViGateway);
            }

            if (!_isConnectedToPrimary && !_isConnectedToSecondary && HasSecondaryServer)
            {
                try
                {
                    InitSecondaryServer();
                }
                catch (Exception)
                {
                    // already logged in InitSecondaryServer; keep checking on the next tick
                }
            }

            if (!_isConnectedToPrimary && _isConnectedToSecondary)
            {
                if (!ConnectedToWebservice(SecondaryWSViGateway))
                {
                    SetAsDisConnected(SecondaryWSViGateway);
                }

            }
            
            // Both timers resume only after the whole check finishes.
            ConnectToWebServiceTimer_.Enabled = true;
            if (NotificationsManager != null)
            {
                NotificationsManager.StartTimer();
            }
        }

        /// <summary>
        /// A successful SystemGetName call counts as proof that the server is reachable. A
        /// WebException is logged at Info level with the server's URL; any other exception is
        /// logged as an error; both return false.
        /// </summary>
        private bool ConnectedToWebservice(ViGateway.ViGateway gateway)
        {
            try
            {
                gateway.SystemGetName();
                return true;
            }
            catch (WebException wex)
            {
                string message;
                if (gateway == PrimaryWSViGateway)
                {
                    message = String.Format("Error while connecting to the primary web server {0}. error:" + wex.Message, PrimaryWSViGateway.Url);
                }
                else
                {
                    message = String.Format("Error while connecting to the secondary web server {0}. error:" + wex.Message, SecondaryWSViGateway.Url);
                }
                s_log.Info(message);
                return false;
            }
            catch (Exception ex)
            {
                s_log.Error("ConnectedToWebservice error: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Identifies the server by reference equality with PrimaryWSViGateway, and any other proxy
        /// counts as the secondary. The flag is set and ServerConnected is raised with the URL,
        /// true and the primary marker only when the flag was clear.
        /// </summary>
        private void SetAsConnected(ViGateway.ViGateway gateway)
        {
            if (gateway == PrimaryWSViGateway)
            {
                if (!_isConnectedToPrimary)
                {
                    _isConnectedToPrimary = true;
                    if (ServerConnected != null)
                    {
                        ServerConnected(this, new ServerConnectedArgs(gateway.Url, true, true));
                    }                
                }
            }
            else if (!_isConnectedToSecondary)
            {
                _isConnectedToSecondary = true;
                if (ServerConnected != null)
                {
                    ServerConnected(this, new ServerConnectedArgs(gateway.Url, true, false));
                }          
            }
        }

        /// <summary>
        /// Always shuts down the notification manager first, even when the flag is already clear;
        /// it then clears the matching flag and raises ServerConnected with IsConnected false only
        /// on a real transition.
        /// </summary>
        private void SetAsDisConnected(ViGateway.ViGateway gateway)
        {
            ShutdownNotificationsManager();
            if (gateway == PrimaryWSViGateway)
            {
                if (_isConnectedToPrimary)
                {
                    _isConnectedToPrimary = false;
                    if (ServerConnected != null)
                    {
                        ServerConnected(this, new ServerConnectedArgs(gateway.Url, false, true));
                    }   
                }
            }
            else if (_isConnectedToSecondary)
            {
                _isConnectedToSecondary = false;
                if (ServerConnected != null)
                {
                    ServerConnected(this, new ServerConnectedArgs(gateway.Url, false, false));
                }   
            }
        }

        #region Singleton

        /// <summary>
        /// Replaces the shared instance on every call instead of returning an existing one: the old
        /// instance's timer is stopped and a new wrapper is built from the arguments. A secondary
        /// host that is empty or contains "?" means no secondary, which also makes primary
        /// construction errors fatal. The secondary host and port are assigned after construction,
        /// so SecondaryUrl is null inside the constructor.
        /// </summary>
        public static ViGatewayWrapper Instance(string serverHost, string secondaryServerHost, string port, string secondaryServerPort, string userName, string userPassword, bool isCurrentWindowsUser)
        {
            lock (syncRoot)
            {
                if (instance != null)
                    instance.Stop();

                bool noSecondary = string.IsNullOrEmpty(secondaryServerHost) || secondaryServerHost.Contains("?");

                instance = new ViGatewayWrapper(serverHost, port, userName, userPassword, isCurrentWindowsUser, noSecondary);

                if (noSecondary == false)
                {
                    instance.SecondaryHost = secondaryServerHost;
                    instance.WSPort2 = secondaryServerPort;   
                }
            }

            return instance;
        }

        /// <summary>
        /// volatile, so a read of this field sees the instance most recently stored under the lock.
        /// </summary>
        private static volatile ViGatewayWrapper instance;

        #endregion

        /// <summary>
        /// Skipped for current-Windows-user logins. Only the primary proxy gets the new credential;
        /// the secondary picks up the new name and password the next time InitSecondaryServer calls
        /// SetCredentials.
        /// </summary>
        public void UpdateCredentials(WSManager.ViGateway.User user)
        {
            if (WSIsCurrentWindowsUser)
                return;
            WSUserName = user.Name;
            WSPassword = user.Password;
            PrimaryWSViGateway.Credentials = new NetworkCredential(WSUserName, WSPassword);
        }

        /// <summary>
        /// Logs in to the primary with a SystemGetName call and marks it connected; it does nothing
        /// when the primary proxy was never created. Names without a domain have their plain
        /// credentials reapplied first, while domain names keep whatever SetCredentials assigned. A
        /// ConnectFailure with a secondary URL configured switches to InitSecondaryServer, whose
        /// exceptions propagate, and every other exception is rethrown to the caller.
        /// </summary>
        public void CheckUserAuthentication()
        {
            if (PrimaryWSViGateway == null)
            {
                return;
            }

            var connected = false;
            do 
            {
                try
                {
                    s_log.Info("Logging in to " + PrimaryWSViGateway.Url);
                    var userIdSplit = WSUserName.IndexOf('\\');
                    if (userIdSplit < 0) //not signed with domain
                    {
                        PrimaryWSViGateway.Credentials = new NetworkCredential(WSUserName, WSPassword);
                    }
                    PrimaryWSViGateway.SystemGetName();
                    SetAsConnected(PrimaryWSViGateway);
                }
                catch (WebException wex)
                {
                    if (wex.Status == WebExceptionStatus.ConnectFailure && SecondaryUrl != null)
                    {
                        if (SecondaryUrl != null)
                        {
                            InitSecondaryServer();
                        }
                    }
                    else
                    {
                        throw wex;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                connected = true;
            } while (!connected);

            // connected, but user not authenticated
            if (connected == false)
            {
                throw new WebException();
            }
        }

        /// <summary>
        /// Creates the notification manager on first use, bound to whichever proxy WSViGateway
        /// returns then, and forwards its ServerNotification events through this wrapper; later
        /// calls only add IDs to the existing manager.
        /// </summary>
        public void AddSubscription(NotificationId[] NotifList)
        {
            if (NotificationsManager == null)
            {
                if (WSViGateway == PrimaryWSViGateway)
                {
                    s_log.Info(string.Format("Creating WSNotificationManager with primary Lbs {0}", PrimaryWSViGateway.Url));
                }
                else if (SecondaryWSViGateway != null)
                {
                    s_log.Info(string.Format("Creating WSNotificationManager with secondary Lbs {0}", SecondaryWSViGateway.Url));
                }
                
                NotificationsManager = new WSNotificationManager(WSViGateway);
                NotificationsManager.ServerNotification += NotificationsManager_ServerNotification;
            }

            // Pass the subscription list
            NotificationsManager.AddSubscription(NotifList);
        }

        /// <summary>
        /// Returns false without calling the server when there is no notification manager or it has
        /// no token yet. Otherwise it sends the client details plus "__ClientNotificationToken__="
        /// followed by the token to the current proxy and rethrows any failure.
        /// </summary>
        public bool ClientConnected2(string type, string user, string version)
        {
            if (NotificationsManager == null || !NotificationsManager.Token.HasValue)
            {
                return false;
            }
            var tokenCallInfo = "__ClientNotificationToken__=" + NotificationsManager.Token.ToString();

            try
            {
                WSViGateway.ClientConnected2(type, user, version, tokenCallInfo);
                return true;
            }
            catch (Exception ex)
            {
                s_log.Error("Exception sending client type: " + ex);
                // When the web service project is not up we want aim login to fail
                throw ex;
            }
        }

        /// <summary>
        /// Does nothing before the first AddSubscription or after a shutdown.
        /// </summary>
        public void RemoveSubscription(NotificationId[] NotifList)
        {
            if (NotificationsManager == null)
                return;
            NotificationsManager.RemoveSubscription(NotifList);
        }

        /// <summary>
        /// Raise server notification event
        /// </summary>
        private void NotificationsManager_ServerNotification(object sender, ServerNotificationEventArgs args)
        {
            if (ServerNotification != null)
                ServerNotification(this, args);
        }

        /// <summary>
        /// Stops the manager and unhooks its event before dropping the reference, so a stopped
        /// manager can no longer raise events through this wrapper; once the field is null,
        /// repeated calls do nothing.
        /// </summary>
        public void ShutdownNotificationsManager()
        {
            if (NotificationsManager != null)
            {
                NotificationsManager.Stop();
                NotificationsManager.ServerNotification -= NotificationsManager_ServerNotification;
                NotificationsManager = null;
            }
        }
    }

    /// <summary>
    /// Payload for ServerConnected: which URL changed, whether it is now connected, and whether it
    /// is the primary.
    /// </summary>
    public class ServerConnectedArgs : EventArgs
    {
        public string URL { get; private set; }
        public bool IsConnected { get; private set; }
        public bool IsPrimary { get; private set; }
        public ServerConnectedArgs(string url, bool isConnected, bool isPrimary)
        {
            URL = url;
            IsConnected = isConnected;
            IsPrimary = isPrimary;
        }
    }
}
