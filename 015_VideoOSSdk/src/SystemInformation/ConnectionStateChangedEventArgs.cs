using System;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Carries the new connection state of a ConnectionStateChanged event.
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs, ComInterfaces.IConnectionStateChangedEventArgs
    {
        private ConnectStates _connectionState;

        /// <summary>
        /// Creates the arguments for the new state.
        /// </summary>
        public ConnectionStateChangedEventArgs(ConnectStates connectionState)
        {
            _connectionState = connectionState;
        }

        /// <summary>
        /// The new connection state.
        /// </summary>
        public ConnectStates ConnectionState
        {
            get { return _connectionState; }
        }
    }
}
