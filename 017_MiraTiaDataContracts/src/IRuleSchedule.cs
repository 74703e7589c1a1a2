/*
 * A named, cloneable schedule with an entity type, an enable flag and a list of items; Id has no
 * setter here, while IDataService.GetScheduleById takes a schedule id.
 */
using System;
using System.Collections.Generic;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{

    public interface IRuleSchedule : ICloneable
    {
        uint Id { get; }
        EntityType ScheduleEntityType { get; set; }
        bool IsEnabled { get; set; }
        List<IRuleScheduleItem> ScheduleItems { get; set; }
        string Name { get; set; }
        bool IsNewSchedule { get; set; }
        bool IsDefault { get; set; }
    }
}
