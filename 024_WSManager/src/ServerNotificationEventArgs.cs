using System;
using WSManager.ViGateway;

namespace WSManager
{
    /// <summary>
    /// A Class representing a server notification event arguments
    /// </summary>
    public class ServerNotificationEventArgs : EventArgs
    {
        #region public members

        /// <summary>
        /// The notification's XML message
        /// </summary>
        public string Message;

        /// <summary>
        /// The notification's Id
        /// </summary>
        public uint Id;

        /// <summary>
        /// The notification's state
        /// </summary>
        public NotificationState State;

        /// <summary>
        /// The notification's local time
        /// </summary>
        public DateTime Timestamp;

        #endregion public members
    }
}
