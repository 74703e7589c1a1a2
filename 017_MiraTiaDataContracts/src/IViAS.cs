/*
 * ViAS service entity contract: service and attachment ids, address and name, sensor count, CPU
 * and memory figures for the host and the process, connection state, status, last connection time
 * and associated site.
 */
using System;
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    public interface IViAS : IEntity
    {
        uint ServiceId { get; set; }
        uint AttachmentId { get; set; }
        string IpAddress { get; set; }
        string ServiceName { get; set; }
        uint SensorsNumber { get; set; }
        uint CpuUsage { get; set; }
        uint MemoryUsage { get; set; }
        uint ProcessMemoryUsage { get; set; }
        uint ProcessCpu { get; set; }
        bool IsConnected { get; set; }
        CommonEnums.ViAsStatus ViAsStatus { get; set; }
        DateTime LastConnection { get; set; }
        string SiteAssosiated { get; set; }
    }
}
