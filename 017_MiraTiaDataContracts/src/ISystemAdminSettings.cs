/*
 * Model contract for system-wide administrator defaults, covering environment, video indexing,
 * alarm interval, database thresholds, storage limits, reporting interval, statistics history and
 * the rule test switch.
 */
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    public interface ISystemAdminSettings : IMiraTiaModel
    {
        CommonEnums.SensorEnvironment DefaultEnvironment { get; set; }
        CommonEnums.EnableValues DefaultVideoIndexingEnabled { get; set; }
        uint MinAlarmInterval { get; set; }
        double DbWarningThreshold { get; set; }
        double DbCriticalThreshold { get; set; }
        uint MaxTimeStoreEvents { get; set; }
        uint MaxNumberStoreEvents { get; set; }
        uint MaxTimeStoreVideoIndexing { get; set; }
        uint ReportingIntervalSettings { get; set; }
        /// <summary>
        /// NumOfDaysToStoreMD is a signed int, while the other limits here are uint.
        /// </summary>
        int NumOfDaysToStoreMD { get; set; }
        bool EnableSensorRuleTest { get; set; }
        uint EventsCount { get; set; }
        uint StatisticsHistory { get; set; }
    }
}
