/*
 * Model contract for one VMS connection: host, connection flag, XML info, work mode, camera count,
 * and its type given both as a Guid and as an enum.
 */
using System;
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    public interface IVmsConnectionInfo : IMiraTiaModel
    {
        Guid VmsType { get; set; }
        string XmlInfo { get; set; }
        string Host { get; set; }
        bool IsConnected { get; set; }

        CommonEnums.VMSType VmsSpecificType { get; set; }
        int WorkMode { get; set; }
        int Cameras { get; set; }
    }
}
