/*
 * Describes one sensor's calibration record as a cloneable model. It holds the record's source,
 * type and timestamp, its calibration primitives, and a group of Asl fields for start, progress
 * and completion. UpdateCalibrationOnly takes another record of the same contract as its input.
 */
using System;
using System.Collections.Generic;
using MiraTia.Data.Contracts.Common_Data;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface ISensorCalibrationsInfo : IMiraTiaModel, ICloneable
    {
        string Source { get; set; }
        CommonEnums.CalibrationType CalibrationType { get; set; }
        DateTime Timestamp { get; set; }
        CommonEnums.ASLStatusEnum ASLStatus { get; set; }

        IEnumerable<ICalibrationInfo> CalibrationPrimitives { get; set; }
        DateTime AslStartTime { get; set; }
        bool AslIsActive { get; set; }
        bool AslInProgress { get; set; }
        int AslProgress { get; set; }
        /// <summary>
        /// AslEndTime is a string, unlike the DateTime AslStartTime, so callers must format and
        /// parse it themselves.
        /// </summary>
        string AslEndTime { get; set; }
        AslCompletionStatus AslCompletionStat { get; set; }
        string AslCompletionStatDesc { get; set; }

        void UpdateCalibrationOnly(ISensorCalibrationsInfo calibration);
        bool IsCloned { get; set; }
        double PanoramicRadiusPercent { get; set; }
    }
}
