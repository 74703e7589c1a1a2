/*
 * Pairs a rule id with a sensor id; Clone returns a new instance with both ids copied.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class RuleSensorId: ICloneable
    {
        public RuleSensorId()
        {
        }

        public uint RuleId { get; set; }

        public uint SensorId { get; set; }

        public object Clone()
        {
            return new RuleSensorId {RuleId = RuleId, SensorId = SensorId};
        }
    }
}
