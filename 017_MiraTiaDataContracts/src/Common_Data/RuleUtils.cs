/*
 * Maps a rule-definition Guid to its CommonEnums.RuleType by testing it against GuidDefinitions
 * constants one at a time. The tests are grouped by family: VMD, NMD, Behavior, Count, Queue,
 * Crowding, VQM, Color, Masking, ShutdownMask, VirtualTour and ViTrack. A Guid that matches none
 * of them yields RuleType.None instead of an exception, so callers can tell an unrecognised rule
 * from a known one.
 */
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class RuleUtils
    {
        /// <summary>
        /// The tests run top to bottom and the first equal constant wins, so the order would only
        /// matter if two constants held the same value. Adding a rule type takes both a
        /// GuidDefinitions constant and a line here; without the line, its Guid falls through to
        /// None.
        /// </summary>
        public static CommonEnums.RuleType RuleTypeByGuid(System.Guid guid)
        {
            if (guid == GuidDefinitions.VMD_PersonMovingArea) { return CommonEnums.RuleType.VmdPersonMoving; }
            if (guid == GuidDefinitions.VMD_PersonCrossingLine) { return CommonEnums.RuleType.VmdPersonLineCrossing; }
            if (guid == GuidDefinitions.VMD_VehicleMovingArea) { return CommonEnums.RuleType.VmdVehicleMoving; }
            if (guid == GuidDefinitions.VMD_VehicleCrossingLine) { return CommonEnums.RuleType.VmdVehicleLineCrossing; }

            if (guid == GuidDefinitions.NMD_SuspiciousObject) { return CommonEnums.RuleType.NMDObjectSuspicious; }
            if (guid == GuidDefinitions.NMD_StoppedVehicle) { return CommonEnums.RuleType.NMDVehicleStopped; }
            if (guid == GuidDefinitions.NMD_AssetsProtection) { return CommonEnums.RuleType.NMDAssetsProtection; }
            if (guid == GuidDefinitions.NMD_TrafficObstacle) { return CommonEnums.RuleType.NMDTrafficObstacle; }

            if (guid == GuidDefinitions.Behavior_PersonTailgating) { return CommonEnums.RuleType.BehaviorPersonTailgating; }
            if (guid == GuidDefinitions.Behavior_VehicleTailgating) { return CommonEnums.RuleType.BehaviorVehicleTailgating; }
            if (guid == GuidDefinitions.Behavior_Grouping) { return CommonEnums.RuleType.BehaviorGrouping; }
            if (guid == GuidDefinitions.Behavior_Loitering) { return CommonEnums.RuleType.BehaviorLoitering; }
            if (guid == GuidDefinitions.Behavior_SlipAndFall) { return CommonEnums.RuleType.BehaviorSlipAndFall; }
            if (guid == GuidDefinitions.Behavior_TrafficCongestion) { return CommonEnums.RuleType.BehaviorTrafficCongestion; }

            if (guid == GuidDefinitions.Count_People) { return CommonEnums.RuleType.CountPeople; }
            if (guid == GuidDefinitions.Count_Vehicle) { return CommonEnums.RuleType.CountVehicle; }
            if (guid == GuidDefinitions.Count_Stickiness) { return CommonEnums.RuleType.CountStickiness; }

            if (guid == GuidDefinitions.Queue_Management) { return CommonEnums.RuleType.QueueManagement; }

            if (guid == GuidDefinitions.Crowding_Rule) { return CommonEnums.RuleType.Crowding; }

            if (guid == GuidDefinitions.VQM_Rule) { return CommonEnums.RuleType.VQM; }
            // VQM_Rule and VQM_PTZ_Rule are separate constants and map to the separate types VQM
            // and VqmPtz.
            if (guid == GuidDefinitions.VQM_PTZ_Rule) { return CommonEnums.RuleType.VqmPtz; }

            if (guid == GuidDefinitions.Color_Rule) { return CommonEnums.RuleType.Color_Rule; }

            if (guid == GuidDefinitions.Masking_Rule) { return CommonEnums.RuleType.Masking; }

            if (guid == GuidDefinitions.ShutdownMask_Rule) { return CommonEnums.RuleType.ShutdownMask; }

            if (guid == GuidDefinitions.VirtualTour_Rule) { return CommonEnums.RuleType.VirtualTour; }

            if (guid == GuidDefinitions.ViTrack_Rule) { return CommonEnums.RuleType.ViTrack; }
            // Reached for every Guid not listed above; None is an ordinary return value, not an
            // error signal.
            return CommonEnums.RuleType.None;
        }
    }
}
