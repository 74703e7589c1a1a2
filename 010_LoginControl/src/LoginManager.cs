/*
 * Holds the server connection settings and the user record for a login, and builds the gateway
 * wrapper that performs the login. The constructor records the address, port and application type.
 * Each of the three GetWSWrapper overloads forwards to the last one: the shorter two set
 * isFirstLogin to false or drop the authenticationFailed flag. The full overload creates the
 * wrapper, checks authentication and loads the User record. It stores the wrapper in WSWrapper as
 * soon as the wrapper is created, but stores the address and port only after the checks pass.
 */
using System;
using WSManager;
using System.Runtime.Remoting;
using WPFUtils;
using System.Net;
using WSManager.ViGateway;
using log4net;
using System.Drawing;


namespace LoginControl
{
    public class LoginManager
    {
        protected ILog s_log = LogManager.GetLogger(typeof(LoginManager));

        public WSManager.ViGateway.User User { get; set; }
        public string AppCaption { get; set; }
        protected AppType AppType_;
        protected string ErrorCaption_;
        protected string ErrorMessage_;
        protected int FalseLoginCounter_;
        protected Icon LoginIcon_;
        
        public ViGatewayWrapper WSWrapper { get; set; }
        public string ServerAddress { get; set; }
        public string SecondaryServerAddress { get; set; }
        public string ServerPort { get; set; }
        public int AuthenticationType { get; set; }

        public LoginManager(string serverAddress, string serverAddress2, string serverPort, AppType appType)
        {
            ServerAddress = serverAddress;
            // The secondary address is set only when a real value is given; null, an empty string
            // or "?" leave SecondaryServerAddress null.
            if (serverAddress2 != null && serverAddress2 != string.Empty && serverAddress2 != "?")
            {   
                SecondaryServerAddress = serverAddress2;
            }
            ServerPort = serverPort;
            AppType_ = appType;
        }

        /// <summary>
        /// Create the ViGatewayWrapper object
        /// </summary>
        public ViGatewayWrapper GetWSWrapper(string serverAddress, string scondaryServerAddress, string serverPort, string secondaryServerPort, string userName, string userPassword, bool isCurrentUserAuthentication)
        {
            return GetWSWrapper(serverAddress, scondaryServerAddress, serverPort, secondaryServerPort, userName, userPassword, isCurrentUserAuthentication, false);
        }


        /// <summary>
        /// Create the ViGatewayWrapper object
        /// </summary>
        public ViGatewayWrapper GetWSWrapper(string serverAddress, string scondaryServerAddress, string serverPort, string secondaryServerPort, string userName, string userPassword, bool isCurrentUserAuthentication, bool isFirstLogin)
        {
            bool authenticationFailed;			
            // The failure flag is discarded here, so callers of this overload see only a null
            // result on failure.
            return GetWSWrapper(serverAddress, scondaryServerAddress, serverPort, secondaryServerPort, userName, userPassword, isCurrentUserAuthentication, isFirstLogin, out authenticationFailed);
        }


        /// <summary>
        /// Create the ViGatewayWrapper object
        /// </summary>
        public ViGatewayWrapper GetWSWrapper(string serverAddress, string scondaryServerAddress, string serverPort, string secondaryServerPort, string userName, string userPassword, bool isCurrentUserAuthentication, bool isFirstLogin, out bool authenticationFailed)
        {
            // This is set to false first, so the out value stays false on every path unless a
            // protocol error is caught below.
            authenticationFailed = false;
            try
            {
                // The property is assigned before the check runs, so after a failed check
                // WSWrapper still refers to this wrapper even though null is returned.
                WSWrapper = ViGatewayWrapper.Instance(serverAddress, scondaryServerAddress, serverPort, secondaryServerPort, userName, userPassword, isCurrentUserAuthentication);

                // Any exception from this check skips the rest of the block and makes the method
                // return null.
                WSWrapper.CheckUserAuthentication();

                // if application is started as first login, then call the dummy ws,
                // to set up the recovery settings 
                if (isFirstLogin)
                    WSWrapper.WSViGateway.SystemGetName();

                // A failure to load the user record does not fail the login; User is then
                // cleared.
                try
                {
                    User = WSWrapper.WSViGateway.UserGet(userName);
                    User.Password = userPassword;
                }
                catch (Exception)
                {
                    s_log.Debug("Windows authentication user, cannot get User");
                    User = null;
                }

                // These lines are reached only after authentication succeeds, so the properties
                // hold the last primary server that accepted a login; the secondary values are
                // never stored.
                ServerAddress = serverAddress;
                ServerPort = serverPort;

                return WSWrapper;
            }
            catch(Exception e)
            {
                s_log.Error("GetWSWrapper error: ", e);
                var exception = e as WebException;
                if (exception != null)
                {
                    // Only a protocol error, meaning the server answered with an error status,
                    // counts as an authentication failure. Timeouts, name-resolution failures and
                    // other exceptions return null with the flag left false.
                    if (exception.Status == WebExceptionStatus.ProtocolError)
                    {
                        authenticationFailed = true;
                    }
                }

                return null;
            }
        }
    }
    
}
