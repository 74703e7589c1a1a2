/*
 * System entity contract that groups VMS connections, users, VAPs, ViAS services, cameras and
 * schedules.
 */
using System.Collections.Generic;

namespace MiraTia.Data.Contracts
{
    public interface ISystem : IEntity
    {
        IEnumerable<IVmsConnectionInfo> VmsConnectionInfoList { get; set; }
        IEnumerable<IUserInfo> Users { get; set; }
        IEnumerable<IVap> VapList { get; set; }
        IEnumerable<IViAS> ViASList { get; set; }
        /// <summary>
        /// VmsCameraList and SystemSchedules have no setter, so callers cannot replace them through
        /// this interface.
        /// </summary>
        IEnumerable<IVmsCamera> VmsCameraList { get; }
        Dictionary<uint, IRuleSchedule> SystemSchedules { get; }
        uint DefaultScheduleId { get; set; }
        bool IsAdminUser { get; set; }
    }
}
