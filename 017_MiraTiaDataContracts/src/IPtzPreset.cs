/*
 * A Ptz preset of one video sensor, with its own number, activation delay, description,
 * calibration state and rules; Drawings has no setter, unlike the settable Rules.
 */
using System.Collections.Generic;
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    public interface IPtzPreset:IMiraTiaModel
    {
        uint VideoSensorId { get; set; }
        
        uint LocalPresetId { get; set; }
        
        uint PresetNumber { get; set; } 
        
        uint ActivationDelay { get; set; }

        string Description { get; set; }

        bool IsCalibrated { get; set; }

        ISensorCalibrationsInfo Calibrations { get; set; }

        IEnumerable<IRule> Rules { get; set; }
        
        IEnumerable<IDrawingInfo> Drawings { get; } 
    }
}
