/*
 * Immutable event payload naming a server string plus IsPrimary and FirstTimeConnection flags; the
 * constructor sets all three once and outside code can only read them.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class LbsConnectedEventArgs : EventArgs
    {
        public string Server { get; private set; }
        public bool IsPrimary { get; private set; }
        public bool FirstTimeConnection { get; private set; }
        public LbsConnectedEventArgs(string server, bool isPrimary, bool firstTimeConnection)
        {
            Server = server;
            IsPrimary = isPrimary;
            FirstTimeConnection = firstTimeConnection;
        }
    }
}
