/*
 * One item of a schedule: its days, start and end times and frequency are read-only, while Name,
 * Id and ScheduleId can be set.
 */
using System;
using System.Collections.Generic;
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    public interface IRuleScheduleItem : ICloneable
    {
        List<DayOfWeek> RunOnDays { get; }
        DateTime StartTime { get;}
        DateTime EndTime { get;}
        string Name { get; set; }
        uint Id { get; set; }
        uint ScheduleId { get; set; } 
        CommonEnums.RuleScheduleFrequency Frequency { get; }
    }
}
