/*
 * Event argument types for entity additions and VMS operations: AddEntityEventArgs records the
 * added entity's Type plus either an identifier or a device name, host and port, and VmsErrorArgs
 * pairs an integer error code with a VmsOperations value.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace MiraTia.Data.Contracts.Common_Data
{
    public class AddEntityEventArgs : EventArgs
    {
        public Type EntityType;
        public uint EntityId;
        public string DeviceName;
        public int Port;
        public string Host;

        /// <summary>
        /// Fields a constructor does not set keep their defaults: EntityId and Port stay 0, and the
        /// strings stay null.
        /// </summary>
        public AddEntityEventArgs(Type type)
        {
            EntityType = type;
        }

        public AddEntityEventArgs(Type type, uint entityId)
        {
            EntityType = type;
            EntityId = entityId;
        }
        public AddEntityEventArgs(Type type, string deviceName, string host, int port)
        {
            EntityType = type;
            DeviceName = deviceName;
            Host = host;
            Port = port;
        }
    }
    public class VmsErrorArgs : EventArgs
    {
        public int ErrorCode;
        public CommonEnums.VmsOperations VmsOperations;
        public VmsErrorArgs(int errorCode, CommonEnums.VmsOperations vmsOperations)
        {
            ErrorCode = errorCode;
            VmsOperations = vmsOperations;
        }
    }
}
