/*
 * Describes one analytic rule: its type, detector, sensitivity, schedule, enable state, drawn
 * zones, filter and statistics data, the owning sensor and site, its actions, and event history
 * such as the last event time and image.
 */
using System;
using System.Collections.Generic;
using MiraTia.Data.Contracts.Common_Data;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface IRule: IMiraTiaModel, ICloneable
    {
        CommonEnums.RuleType RuleType { get; set; }
        CommonEnums.RuleScheduleStatus RuleScheduleStatus { get; set; }

        CommonEnums.DetectionSensitivityTypes SensitivityType { get; set; }

        Guid RuleGuid { get; set; }

        Guid AlgorithmId { get; set; }

        DetectorType DetectorType { get; set; }

        bool Enabled { get; set; }

        DateTime LastEventSearchTime { get; set; }

        DateTime LastEventTime { get; set; }

        byte[] LastEventImage { get; set; }

        IEnumerable<IDrawingInfo> Drawings { get; set; }

        uint CalibrationId { get; set; }

        IRuleFilterData RuleFilterData { get; set; }

        IRuleStatisticsData RuleStatisticsData { get; set; }

        uint DwellTime { get; set; }

        /// <summary>
        /// Each Min/Max float pair (size, speed, aspect ratio) and RuleMinDistance has its own
        /// UseFilter flag further down; the flag is stored apart from the values, so setting a
        /// limit alone does not switch its filter on.
        /// </summary>
        float RuleSizeMin { get; set; }

        float RuleSizeMax { get; set; }

        float RuleSpeedMin { get; set; }

        float RuleSpeedMax { get; set; }

        float RuleAspectRatioMin { get; set; }

        float RuleAspectRatioMax { get; set; }

        float RuleMinDistance { get; set; }

        bool UseAdvancedParams { get; set; }

        bool OptimizeForSterileZone { get; set; }

        bool UseFilterMinMaxSize { get; set; }

        bool UseFilterMinMaxSpeed { get; set; }

        bool UseFilterMinMaxAspectRatio { get; set; }

        bool UseFilterMinDistance { get; set; }

        string ExternalRuleId { get; set; }

        float BeforeAfterDistance { get; set; }
        float DelayEventEnd { get; set; }
        float DisableOnWrongDir { get; set; }

        uint SensorId { get; set; }

        IEnumerable<RuleSensorId> AssociatedRuleIds { get; set; }      

        string SensorName { get; set; }

        /// <summary>
        /// schedule id
        /// </summary>
        uint ScheduleId { get; set; }

        int LocalId { get; set; }

        /// <summary>
        /// ScheduleName, SensorName and SiteName are plain strings kept beside the matching ids, so
        /// they are not tied to those ids by type.
        /// </summary>
        string ScheduleName { get; set; }

        string SiteName { get; set; }

        IEnumerable<IRuleAction> RuleActions { get; set; }
        
        byte[] RefImage { get; set; }

        /// <summary>
        /// This flag is separate from RuleActions, so an empty action list can be told apart from
        /// actions that were never loaded.
        /// </summary>
        bool RuleActionsLoaded { get; set; }

        void NotifyScheduleId();
    }
}
