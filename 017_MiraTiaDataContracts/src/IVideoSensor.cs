/*
 * Contracts for a video sensor entity and for a separate numeric sensor status. IVideoSensor
 * gathers the reference image, state flags, environment and camera settings, events, rules and
 * calibrations, the hosting agent's details, PTZ presets and parameters, drawings and detection
 * sensitivity. It raises StatusChangedEvent for subscribers. CopyProperties and CopyRules each
 * take another sensor of the same contract as their source.
 */
using System;
using System.Collections.Generic;
using MiraTia.Data.Contracts.Common_Data;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface IVideoSensor : IEntity
    {
        byte[] ReferenceImage { get; set; }
        bool NoImage { get; set; }

        bool IsActive { get; set; }
        bool IsGarsaRenEnabled { get; set; }
        bool IsBIEnabled { get; set; }
        bool IsCalibrated { get; set; }
        /// <summary>
        /// AfterRuleTest and IsMapped have no setter, so implementations derive their values.
        /// </summary>
        bool AfterRuleTest { get; }
        bool DuringSpeedTest { get; set; }
        bool HasEvents { get; set; }
        bool IsMapped { get; }

        string Location { get; set; }
        CommonEnums.SensorEnvironment Environment { get; set; }
        CommonEnums.CameraTypes CameraType { get; set; }
        CommonEnums.MaskingTypes MaskingType { get; set; }
        CommonEnums.BandwidthTypes BandwidthType { get; set; }
        CommonEnums.CameraMode CameraMode { get; set; }
        int AlarmInterval { get; set; }

        void CopyProperties(IVideoSensor vs);
        void CopyRules(IVideoSensor vs);
        IEnumerable<IAnalyticEvent> Events { get; set; }
        IEnumerable<IRule> Rules { get; set; }
        ISensorCalibrationsInfo Calibrations { get; set; }

        int LocalId { get; set; }
        string SiteName { get; set; }
        string AgentName { get; set; }
        int AgentPort { get; set; }
        string AgentAddress { get; set; }
        string AgentDeviceType { get; set; }
        bool AgentIsVAP { get; set; }
        int AgentProtocolVersion { get; set; }
        IEnumerable<CommonEnums.Capability> AgentCapabilities { get; set; }
        
        string ExternalId { get; set; }
        /// <summary>
        /// AgentId is a uint, while LocalId, AgentPort and VmsId are int.
        /// </summary>
        uint AgentId { get; set; }

        int MjpegFps { get; set; }
        uint MetadataRecordingMaxDays { get; set; }

        /// <summary>
        /// Drawings is get-only, unlike Events and Rules.
        /// </summary>
        IEnumerable<IDrawingInfo> Drawings { get; }
        int VmsId { get; set; }            
        bool HasMetadata { get; set; }


        event EventHandler StatusChangedEvent;
        IEnumerable<IPtzPreset> PtzPresets { get; set; }
        IPtzParams PtzParams { get; set; }

        DetectionSensitivity DetectionSensitivity { get; set; }

        bool IsVisible { get; set; }
        bool ConfigurationWasMade { get; set; }
        bool HasLicense { get; set; }
    }

    /// <summary>
    /// IVideoSensorStatus stands apart from IVideoSensor and carries only a raw uint Status.
    /// </summary>
    public interface IVideoSensorStatus
    {
        uint Status { get; set; }
    }
}
