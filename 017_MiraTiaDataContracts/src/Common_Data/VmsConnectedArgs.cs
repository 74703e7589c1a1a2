/*
 * Event payload for a VMS connection result, held in public writable fields; the constructor takes
 * id, connected flag, error number, then added flag.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class VmsConnectedArgs : EventArgs
    {
		public bool IsConnected;
		public bool IsAdded;
		public uint VmsId;
		public int ErrorNum;

        public VmsConnectedArgs(uint vmsId, bool isConnected, int errorNum, bool isAdded)
        {
			IsConnected = isConnected;
            VmsId = vmsId;
			ErrorNum = errorNum;
			IsAdded = isAdded;
        }
    }
}
