using System;
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.ComponentModel;

namespace WSManager.ViGateway
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum ASStatus {

        /// <remarks/>
        AsStatusOk,

        /// <remarks/>
        AsStatusUnknown,

        /// <remarks/>
        AsStatusLoaded,

        /// <remarks/>
        AsStatusOverloaded,

        /// <remarks/>
        AsStatusBusy,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum ActionType {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ActionType-Alarm")]
        ActionTypeAlarm,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ActionType-OutputControl")]
        ActionTypeOutputControl,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ActionType-Rule")]
        ActionTypeRule,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ActionType-TrackLock")]
        ActionTypeTrackLock,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ActionType-ShutdownMaskRule")]
        ActionTypeShutdownMaskRule,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum AgentCapability {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("AC-RepetitiveMovementMask")]
        ACRepetitiveMovementMask,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("AC-ImageMirrored")]
        ACImageMirrored,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("AC-ImageRotated")]
        ACImageRotated,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("AC-SynchedFeatures")]
        ACSynchedFeatures,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentDiscoveryGetScanResultsCompletedEventHandler(object sender, AgentDiscoveryGetScanResultsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentDiscoveryStartScanCompletedEventHandler(object sender, AgentDiscoveryStartScanCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentAddLiveCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentDelCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentGetPtzInterfacesCompletedEventHandler(object sender, AgentGetPtzInterfacesCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentGetVideoSensorsCompletedEventHandler(object sender, AgentGetVideoSensorsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentUpdateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentDiscoveryStopScanCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentGetAllCompletedEventHandler(object sender, AgentGetAllCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentQueryCompletedEventHandler(object sender, AgentQueryCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentGetAssignedASCompletedEventHandler(object sender, AgentGetAssignedASCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentGetCompletedEventHandler(object sender, AgentGetCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void AgentMoveToSiteCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void ApplicationServerAttachAsToIdCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void ApplicationServerDelCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void ApplicationServerUnAttachAsFromIdCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void ApplicationServerGetAllCompletedEventHandler(object sender, ApplicationServerGetAllCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum AsAttachmentType {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("AS-ATTACHMENT-TYPE-NONE")]
        ASATTACHMENTTYPENONE,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("AS-ATTACHMENT-TYPE-SITE")]
        ASATTACHMENTTYPESITE,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum AslCompletionStatus {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ACS-None")]
        ACSNone,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ACS-Success")]
        ACSSuccess,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ACS-NotEnoughData")]
        ACSNotEnoughData,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum BehaviorType {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-Any")]
        BehaviorTypeAny,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-Movement")]
        BehaviorTypeMovement,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-ObjectAdded")]
        BehaviorTypeObjectAdded,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-ObjectRemoved")]
        BehaviorTypeObjectRemoved,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-AssetRemoved")]
        BehaviorTypeAssetRemoved,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-LineCross")]
        BehaviorTypeLineCross,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-Occupancy")]
        BehaviorTypeOccupancy,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-Coverage")]
        BehaviorTypeCoverage,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-Tailgating")]
        BehaviorTypeTailgating,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-SlipAndFall")]
        BehaviorTypeSlipAndFall,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-TrafficCongestion")]
        BehaviorTypeTrafficCongestion,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-Queue")]
        BehaviorTypeQueue,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-FaceSimilarToImage")]
        BehaviorTypeFaceSimilarToImage,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-DynamicMask")]
        BehaviorTypeDynamicMask,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-StaticMask")]
        BehaviorTypeStaticMask,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-ShutdownMask")]
        BehaviorTypeShutdownMask,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-ColorDetect")]
        BehaviorTypeColorDetect,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-SterileZone")]
        BehaviorTypeSterileZone,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-VirtualTour")]
        BehaviorTypeVirtualTour,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-Track")]
        BehaviorTypeTrack,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BehaviorType-PanoramicASL")]
        BehaviorTypePanoramicASL,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void ClientConnected2CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void ClientConnectedCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum ClientType {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("CT-Unknown")]
        CTUnknown,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("CT-MiraTia")]
        CTMiraTia,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("CT-GarsaRen")]
        CTGarsaRen,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("CT-CountStats")]
        CTCountStats,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("CT-Begonia")]
        Begonia,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum ColorPreset {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-None")]
        ColorPresetNone,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-White")]
        ColorPresetWhite,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-Black")]
        ColorPresetBlack,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-Gray")]
        ColorPresetGray,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-LightBlue")]
        ColorPresetLightBlue,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-DarkBlue")]
        ColorPresetDarkBlue,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-Brown")]
        ColorPresetBrown,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-LightGreen")]
        ColorPresetLightGreen,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-DarkGreen")]
        ColorPresetDarkGreen,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-Yellow")]
        ColorPresetYellow,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-Orange")]
        ColorPresetOrange,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-Red")]
        ColorPresetRed,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-Pink")]
        ColorPresetPink,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ColorPreset-Purple")]
        ColorPresetPurple,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum DetectionSensitivity {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DS-Low")]
        DSLow,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DS-Normal")]
        DSNormal,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DS-High")]
        DSHigh,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum DetectorType {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-Motion")]
        DetectorTypeMotion,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-NonMotion")]
        DetectorTypeNonMotion,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-VMD1")]
        DetectorTypeVMD1,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-Flow")]
        DetectorTypeFlow,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-Face")]
        DetectorTypeFace,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-LPR")]
        DetectorTypeLPR,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-ASL")]
        DetectorTypeASL,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-None")]
        DetectorTypeNone,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-Vqm")]
        DetectorTypeVqm,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-Masker")]
        DetectorTypeMasker,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-AssetProtection")]
        DetectorTypeAssetProtection,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-Color")]
        DetectorTypeColor,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-Speed")]
        DetectorTypeSpeed,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-VirtualTour")]
        DetectorTypeVirtualTour,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DetectorType-Track")]
        DetectorTypeTrack,

        /// <remarks/>
        None = DetectorTypeNone,

        /// <remarks/>
        NMD = DetectorTypeNonMotion,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum EntityType {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EntityType-System")]
        EntityTypeSystem,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EntityType-Site")]
        EntityTypeSite,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EntityType-Zone")]
        EntityTypeZone,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EntityType-VideoSensor")]
        EntityTypeVideoSensor,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EntityType-PTZSensor")]
        EntityTypePTZSensor,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EntityType-DigitalSensor")]
        EntityTypeDigitalSensor,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EntityType-Rule")]
        EntityTypeRule,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EntityType-ExternalSystem")]
        EntityTypeExternalSystem,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ViGateway")]
    public enum EventClassification {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EventClassification-True")]
        EventClassificationTrue,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EventClassification-False")]
        EventClassificationFalse,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EventClassification-Nuisance")]
        EventClassificationNuisance,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EventClassification-Test")]
        EventClassificationTest,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EventClassification-Unclassified")]
        EventClassificationUnclassified,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void EventClassifyBySensorCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
