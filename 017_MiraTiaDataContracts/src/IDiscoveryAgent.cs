/*
 * Describes one device from a discovery scan: its address, port, host and device names, version,
 * and flags for being connected already and for its device kind.
 */
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    public interface IDiscoveryAgent: IMiraTiaModel {
        bool AlreadyConnected { get; set; }
        uint AmpPort { get; set; }
        string DeviceName { get; set; }
        string HostName { get; set; }
        string IpAddr { get; set; }
        bool IsNewVap { get; set; }
        bool IsVap { get; set; }
        string Version { get; set; }
    }
}
