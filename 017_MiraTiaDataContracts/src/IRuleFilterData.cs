/*
 * Extra filter data a rule holds through IRule.RuleFilterData: behavior type, object class and
 * size, float parameters, min/max ranges, included colours, group size limit and notification
 * reset time.
 */
using System;
using System.Collections.Generic;
using MiraTia.Data.Contracts.Common_Data;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface IRuleFilterData:IMiraTiaModel, ICloneable
    {
        string AuxiliaryData { get; set; }

        BehaviorType BehaviorType { get; set; }

        ObjectClassSize ObjectClassSize { get; set; }

        List<RuleFloatParameter> FloatParameters { get; set; }

        List<RuleMinMaxRange> MinMaxRanges { get; set; }

        /// <summary>
        /// IncludedColors has no setter, so callers change the list's contents instead of replacing
        /// it.
        /// </summary>
        List<RgbColorArea> IncludedColors { get; }

        uint MaxPeopleInGroup { get; set; }

        uint NotificationResetTime { get; set; }

        ObjectClass ObjectClass { get; set; }
    }
}
