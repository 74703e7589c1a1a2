/*
 * VAP agent contract that adds an IP address, connection state, last connection time and load
 * status to IAgent.
 */
using System;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface IVap : IAgent
    {
        string IpAddress { get; set; }
        bool IsVapConnected { get; set; }
        DateTime LastVapConnection { get; set; }
        VapLoadStatus VapLoadStatusVal { get; set; }
    }
}
