/*
 * Declares the shared enumerations of the contract layer. Most are nested in CommonEnums and are
 * reached as CommonEnums.Name; the enums at the end sit directly in the namespace and need no
 * prefix. Many members carry a DescriptionAttribute whose string is a key beginning with Res_, and
 * several keys are shared across enums. Because the types hold only constants, the numbers
 * themselves are the contract. Several pairs share member names but not values. A bulk variant
 * often reserves 0 for NoChange or Any and shifts the rest up by one. A few enums hold single-bit
 * values.
 */
#region

using System;

#endregion

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// CommonEnums has no fields or methods, only nested types, so it serves purely as a naming
    /// scope and an instance of it would carry nothing.
    /// </summary>
    public class CommonEnums
    {
        /// <summary>
        /// Active is 0, so a default-initialised ASLStatusEnum field reads as Active rather than
        /// Pending or Inactive.
        /// </summary>
        public enum ASLStatusEnum
        {
            [System.ComponentModel.DescriptionAttribute("Res_Active")]
            Active = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Pending")]
            Pending = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Inactive")]
            Inactive = 2
        }

        /// <summary>
        /// Values run 0 through 3 without gaps; the last two members differ only in the order of
        /// the same two words.
        /// </summary>
        public enum AgentsFilterTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_ShowAgents")]
            ShowAgents = 0,
            [System.ComponentModel.DescriptionAttribute("Res_HideAgents")]
            HideAgents = 1,
            [System.ComponentModel.DescriptionAttribute("Res_InstallationPhysicalLocation")]
            InstallationPhysicalLocation = 2,
            [System.ComponentModel.DescriptionAttribute("Res_PhysicalLocationInstallation")]
            PhysicalLocationInstallation = 3
        }
        /// <summary>
        /// No explicit values, so members number from 0 in declaration order: All is 0 and
        /// SensorFullView is 5. Inserting a member anywhere but the end renumbers every member
        /// after it.
        /// </summary>
        public enum AnalyticEventsViewState
        {
            All, 
            Site, 
            Agent, 
            Sensor, 
            Rule, 
            SensorFullView
        }
        /// <summary>
        /// LowBandwidth is 0 here but 1 in BulkBandwidthTypes, so an integer cast between the two
        /// enums shifts meaning; for example BulkBandwidthTypes.NormalBandwidth (2) cast to
        /// BandwidthTypes gives the unnamed value 2.
        /// </summary>
        public enum BandwidthTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_LowBandwidth1")]
            LowBandwidth = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Normal")]
            NormalBandwidth = 1
        }

        /// <summary>
        /// NoChange takes 0, which is also default(BulkBandwidthTypes); LowBandwidth and
        /// NormalBandwidth are each one higher than in BandwidthTypes.
        /// </summary>
        public enum BulkBandwidthTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_NoChange")]
            NoChange = 0,
            [System.ComponentModel.DescriptionAttribute("Res_LowBandwidth1")]
            LowBandwidth = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Normal")]
            NormalBandwidth = 2
        }


        /// <summary>
        /// Normal, PTZ and Panoramic have the same numbers as in CameraMode, but 0 is Any here
        /// where CameraMode uses NoChange, so a cast between the two keeps the three modes and
        /// changes what 0 means.
        /// </summary>
        public enum BulkCameraMode
        {
            [System.ComponentModel.DescriptionAttribute("Res_Any")]
            Any = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Normal")]
            Normal = 1,
            [System.ComponentModel.DescriptionAttribute("Res_PTZ")]
            PTZ = 2,
            [System.ComponentModel.DescriptionAttribute("Res_PanoramicMode")]
            Panoramic = 3
        }

        /// <summary>
        /// Values 0 to 3 match CameraTypes one for one, while 4 is NoChange here and Any there; a
        /// cast of BulkCameraTypes.NoChange to CameraTypes therefore yields CameraTypes.Any.
        /// </summary>
        public enum BulkCameraTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_CCD")]
            Color_CCD = 0,
            [System.ComponentModel.DescriptionAttribute("Res_LimitedViAgent")]
            BW_CCD = 1,
            [System.ComponentModel.DescriptionAttribute("Res_DualModeCCD")]
            DualMode_CCD = 2,
            [System.ComponentModel.DescriptionAttribute("Res_ThermalCamera")]
            Flir = 3,
            [System.ComponentModel.DescriptionAttribute("Res_NoChange")]
            NoChange = 4
        }

        /// <summary>
        /// NoChange takes 0, so Enabled and Disabled sit at 1 and 2, one higher than their
        /// counterparts in EnableValues, where they are 0 and 1.
        /// </summary>
        public enum BulkEnableValues
        {
            [System.ComponentModel.DescriptionAttribute("Res_NoChange")]
            NoChange = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Enabled")]
            Enabled = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Disabled")]
            Disabled = 2
        }

        /// <summary>
        /// Each masking level is one above its MaskingTypes counterpart; for example NormalMasking
        /// is 2 here and 1 there.
        /// </summary>
        public enum BulkMaskingTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_NoChange")]
            NoChange = 0,
            [System.ComponentModel.DescriptionAttribute("Res_NoMasking")]
            NoMasking = 1,
            [System.ComponentModel.DescriptionAttribute("Res_NormalMasking")]
            NormalMasking = 2,
            [System.ComponentModel.DescriptionAttribute("Res_HighMasking")]
            HighMasking = 3
        }

        /// <summary>
        /// Any is 0 and so also the default value; NoAnalytics, AnalyticsRules and SavViAnalyst
        /// follow at 1 to 3.
        /// </summary>
        public enum BulkSensorAnalytics
        {
            [System.ComponentModel.DescriptionAttribute("Res_Any")]
            Any = 0,
            [System.ComponentModel.DescriptionAttribute("Res_NoAnalytics")]
            NoAnalytics = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Analytics_Rules")]
            AnalyticsRules = 2,
            [System.ComponentModel.DescriptionAttribute("Res_SavViAnalyst")]
            SavViAnalyst = 3
        }

        /// <summary>
        /// Same shape as BulkSensorState: Any at 0, then Yes at 1 and No at 2, so Yes lines up
        /// numerically with Enabled and No with Disabled.
        /// </summary>
        public enum BulkSensorCommon
        {
            [System.ComponentModel.DescriptionAttribute("Res_Any")]
            Any = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Yes")]
            Yes = 1,
            [System.ComponentModel.DescriptionAttribute("Res_No")]
            No = 2
        }

        /// <summary>
        /// NoChange at 0 moves Indoor and Outdoor to 1 and 2, one above SensorEnvironment, where
        /// Indoor is 0.
        /// </summary>
        public enum BulkSensorEnvironment
        {
            [System.ComponentModel.DescriptionAttribute("Res_NoChange")]
            NoChange = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Indoor")]
            Indoor = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Outdoor")]
            Outdoor = 2
        }

        /// <summary>
        /// Any, Enabled and Disabled at 0, 1 and 2 match BulkEnableValues, except that 0 is Any
        /// here and NoChange there.
        /// </summary>
        public enum BulkSensorState
        {
            [System.ComponentModel.DescriptionAttribute("Res_Any")]
            Any = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Enabled")]
            Enabled = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Disabled")]
            Disabled = 2
        }
        /// <summary>
        /// Unlike the other bulk enums there is no NoChange member; Update is 0 and so is also the
        /// default value.
        /// </summary>
        public enum BulkVqmSettingsValues
        {
            [System.ComponentModel.DescriptionAttribute("Res_UpdateVQMSettings")]
            Update = 0,
            [System.ComponentModel.DescriptionAttribute("Res_RestoreDefaults")]
            RestoreDefaults = 1,
            [System.ComponentModel.DescriptionAttribute("Res_VqmResetBackground")]
            ResetBackground = 2
        }

        /// <summary>
        /// Members ascend by the fraction their names spell out, from Sixth at 0 to TwoThirds at 4,
        /// so numeric comparison orders them from smallest to largest fraction.
        /// </summary>
        public enum CCD_Size
        {
            [System.ComponentModel.DescriptionAttribute("Res_Sixth")]
            Sixth = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Quarter")]
            Quarter = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Third")]
            Third = 2,
            [System.ComponentModel.DescriptionAttribute("Res_Half")]
            Half = 3,
            [System.ComponentModel.DescriptionAttribute("Res_TwoThirds")]
            TwoThirds = 4
        }

        /// <summary>
        /// Implicit numbering: Angled is 0, Overhead 1, Panoramic 2.
        /// </summary>
        public enum CalibrationType
        {
            Angled,
            Overhead,
            Panoramic
        }

        /// <summary>
        /// Shares values 1 to 3 with BulkCameraMode; here 0 means NoChange, so default(CameraMode)
        /// is NoChange.
        /// </summary>
        public enum CameraMode
        {
            [System.ComponentModel.DescriptionAttribute("Res_NoChange")]
            NoChange = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Normal")]
            Normal = 1,
            [System.ComponentModel.DescriptionAttribute("Res_PTZ")]
            PTZ = 2,
            [System.ComponentModel.DescriptionAttribute("Res_PanoramicMode")]
            Panoramic = 3
        }

        /// <summary>
        /// Color_CCD through Flir keep 0 to 3 as in BulkCameraTypes, and Any ends the list at 4;
        /// the trailing comma after it is accepted by C#.
        /// </summary>
        public enum CameraTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_CCD")]
            Color_CCD = 0,
            [System.ComponentModel.DescriptionAttribute("Res_LimitedViAgent")]
            BW_CCD = 1,
            [System.ComponentModel.DescriptionAttribute("Res_DualModeCCD")]
            DualMode_CCD = 2,
            [System.ComponentModel.DescriptionAttribute("Res_ThermalCamera")]
            Flir = 3,
            [System.ComponentModel.DescriptionAttribute("Res_Any")]
            Any = 4,
        }

        /// <summary>
        /// The first four members number the same as SensorsMapFilterTypes, from UnMapped at 0 to
        /// All at 3, and None adds a fifth value, 4, that the other enum lacks. The semicolon after
        /// the closing brace is an empty declaration and changes nothing.
        /// </summary>
        public enum CamerasFilterTypes
        {
            UnMapped,
            Mapped,
            DiscoveredNow,
            All,
            None
        } ;

        /// <summary>
        /// Explicit values 0 to 3 are plain sequence numbers, not bit values, so one Capability
        /// value cannot name two capabilities at once.
        /// </summary>
        public enum Capability
        {
            ACRepetitiveMovementMask = 0,
            ACImageMirrored = 1,
            ACImageRotated = 2,
            ACSynchedFeatures = 3
        }

        /// <summary>
        /// Ok at 0 is the default, with NotConnected and NA last at 5 and 6. ViAsStatus reuses Ok,
        /// Unknown, Overloaded and Busy with other numbers; Unknown is 4 here and 1 there, so a
        /// value does not carry across by cast.
        /// </summary>
        public enum ConnectedStatus
        {
            [System.ComponentModel.DescriptionAttribute("Res_OK")]
            Ok = 0,
            [System.ComponentModel.DescriptionAttribute("Res_NearFull")]
            NearFull = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Overloaded")]
            Overloaded = 2,
            [System.ComponentModel.DescriptionAttribute("Res_Busy")]
            Busy = 3,
            [System.ComponentModel.DescriptionAttribute("Res_Unknown")]
            Unknown = 4,
            [System.ComponentModel.DescriptionAttribute("Res_NotConnected")]
            NotConnected =5,
            [System.ComponentModel.DescriptionAttribute("Res_NA")]
            NA =6
        }

        /// <summary>
        /// Low, Normal and High ascend from 0 to 2, so a larger number means a higher sensitivity
        /// setting.
        /// </summary>
        public enum DetectionSensitivityTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_LowSensitivity")]
            Low = 0,
            [System.ComponentModel.DescriptionAttribute("Res_NormalSensitivity")]
            Normal = 1,
            [System.ComponentModel.DescriptionAttribute("Res_HighSensitivity")]
            High = 2
        }

        /// <summary>
        /// Two keys differ from their member names: ShowDetection uses Res_ShowOverlays and
        /// HideDetection uses Res_HideAllTracks. ShowAllTracks sits between them at 1.
        /// </summary>
        public enum DisplayDetectionStatus
        {
            [System.ComponentModel.DescriptionAttribute("Res_ShowOverlays")]
            ShowDetection = 0,
            [System.ComponentModel.DescriptionAttribute("Res_ShowAllTracks")]
            ShowAllTracks = 1,
            [System.ComponentModel.DescriptionAttribute("Res_HideAllTracks")]
            HideDetection = 2
        }

        /// <summary>
        /// ShowLiveVideo at 0 is the default mode; ShowReferenceImage is 1.
        /// </summary>
        public enum DisplayMode
        {
            [System.ComponentModel.DescriptionAttribute("Res_ShowLiveVideo")]
            ShowLiveVideo = 0,
            [System.ComponentModel.DescriptionAttribute("Res_ShowReferenceImage")]
            ShowReferenceImage = 1
        }

        /// <summary>
        /// ShowRules at 0 is the default; HideRules is 1.
        /// </summary>
        public enum DisplayRulesDrawings
        {
            [System.ComponentModel.DescriptionAttribute("Res_ShowRules")]
            ShowRules = 0,
            [System.ComponentModel.DescriptionAttribute("Res_HideRules")]
            HideRules = 1
        }

        /// <summary>
        /// Thumbnails at 0 is the default; List is 1.
        /// </summary>
        public enum DisplaySensorsMode
        {
            [System.ComponentModel.DescriptionAttribute("Res_Thumbnails")]
            Thumbnails = 0,
            [System.ComponentModel.DescriptionAttribute("Res_List")]
            List = 1
        }

        /// <summary>
        /// Enabled is 0 here, so default(EnableValues) is Enabled, and Disabled is 1; in
        /// BulkEnableValues both are one higher.
        /// </summary>
        public enum EnableValues
        {
            [System.ComponentModel.DescriptionAttribute("Res_Enabled")]
            Enabled = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Disabled")]
            Disabled = 1
        }

        /// <summary>
        /// Members are single bits from 0x01 to 0x10, but the enum has no Flags attribute. A
        /// combined value such as ACTIVATE_ALARM | STORE_TO_DB (0x03) still answers bitwise tests,
        /// yet ToString prints it as the number 3 rather than as member names.
        /// </summary>
        public enum EventActionSettings
        {
            ACTIVATE_ALARM = 0x01,
            STORE_TO_DB = 0x02,
            STORE_TO_EVENT_IMAGE = 0x04,
            STORE_TO_EVENT_METADATA = 0x08,
            ALARM_ON_NON_DETECTION = 0x10
        }

        /// <summary>
        /// No explicit values, so EventActionAlarm is 0 and ActionShutdownMaskRule 4; unlike
        /// EventActionSettings these are sequence numbers, not bits.
        /// </summary>
        public enum EventActionType
        {
            // Defines type of action that is specified in current element
            EventActionAlarm,
            ActionOutputControl,
            ActionRule,
            VITrackLock,
            ActionShutdownMaskRule
        }

        /// <summary>
        /// Values run 0 to 13 without gaps, with NA last rather than at 0, so
        /// default(FeatureLicenseType) is SensorActivation. ForensicSearch uses the key
        /// Res_VideoSearch, which does not echo its name.
        /// </summary>
        public enum FeatureLicenseType
        {
            // enumeration of license features types
            [System.ComponentModel.DescriptionAttribute("Res_SensorActivation")]
            SensorActivation = 0,
            [System.ComponentModel.DescriptionAttribute("Res_PlaybackIndexing")]
            PlaybackIndexing = 1,
            [System.ComponentModel.DescriptionAttribute("Res_VideoSearch")]
            ForensicSearch = 2,
            [System.ComponentModel.DescriptionAttribute("Res_RuleRealTime")]
            RuleRealTime = 3,
            [System.ComponentModel.DescriptionAttribute("Res_EntRuleRealTime")]
            EntRuleRealTime = 4,
            [System.ComponentModel.DescriptionAttribute("Res_PTZRuleRealTime")]
            PTZRuleRealTime = 5,
            [System.ComponentModel.DescriptionAttribute("Res_PTZEntRuleRealTime")]
            PTZEntRuleRealTime = 6,
            [System.ComponentModel.DescriptionAttribute("Res_BusinessIntelligence1")]
            BusinessIntelligence = 7,
            [System.ComponentModel.DescriptionAttribute("Res_BUILTIN")]
            BUILTIN = 8,
            [System.ComponentModel.DescriptionAttribute("Res_PTZSensorActivation")]
            PTZSensorActivation = 9,
            [System.ComponentModel.DescriptionAttribute("Res_SoftwareUpgrade")]
            SoftwareUpgrade = 10,
            [System.ComponentModel.DescriptionAttribute("Res_ServerRedundancy")]
            ServerRedundancy = 11,
            [System.ComponentModel.DescriptionAttribute("Res_RuleTest")]
            RuleTest = 12,
            [System.ComponentModel.DescriptionAttribute("Res_NA")]
            NA = 13,
        }

        /// <summary>
        /// LastX is 0, PastTimeUnits 1 and FromToDates 2; the trailing comma is accepted by C#.
        /// </summary>
        public enum FilterType
        {
            LastX = 0,
            PastTimeUnits = 1,
            FromToDates = 2,
        }
        /// <summary>
        /// Small, Medium and Large ascend from 0 to 2, with Small as the default.
        /// </summary>
        public enum ImageSize
        {
            [System.ComponentModel.DescriptionAttribute("Res_Small")]
            Small = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Medium")]
            Medium = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Large")]
            Large = 2
        }
        /// <summary>
        /// Twelve members are numbered implicitly in the order written, from ImageWarning at 0 to
        /// ImageFailure at 11.
        /// </summary>
        public enum ImageType
        {
            ImageWarning,
            ImageError,
            ImageInformation,
            ImageQueryOkCancel,
            ImageQueryOkCancelWarning,
            ImageQueryOkCancelSuccess,
            ImageQueryYesNo,
            ImageQueryYesNoCancel,
            ImageQueryYesNoSuccess,
            ImageQueryYesNoWarning,
            ImageSuccess,
            ImageFailure
        }
        /// <summary>
        /// Only Ok is set explicitly, to 0; the rest follow implicitly, so LicenseFileError is 1,
        /// LicenseNotActivated 2, EvaluationNotActivated 3 and Error 4.
        /// </summary>
        public enum LicenseErrorStatusResponse
        {
            Ok = 0, 
            LicenseFileError, 
            LicenseNotActivated,  
            EvaluationNotActivated, 
            Error
        }
        /// <summary>
        /// Every value here is distinct, but they are not separate bits and there is no Flags
        /// attribute. lpDemoLicenceExpired (0x0011) equals lpLicenceExpired (0x0010) plus
        /// lpLicenceDemoMode (0x0001), and lpLicTampered (0x3FFF) has many bits set. As a result,
        /// (status &amp; lpLicenceExpired) != 0 is true for both expiry codes and for
        /// lpLicTampered, and only an equality comparison tells these members apart.
        /// </summary>
        public enum LicenseStatus
        {
        /// <summary>
        /// lpLicencePassed is 0, the default value of the enum.
        /// </summary>
        lpLicencePassed = 0x0000,
        lpLicenceDemoMode = 0x0001,
        lpLicFileNotRegistered = 0x0002,
        lpLicenceExpired = 0x0010,
        lpDemoLicenceExpired = 0x0011,
        lpTooManyModuleUser = 0x0020,
        lpUserIsDeactivated = 0x0040,
        lpNoLicFileAccess = 0x0080,
        lpModuleNotFound = 0x0100,
        lpInvalidLicence = 0x0200,
        lpInvalidInstCode = 0x0400,
        lpInvalidLicFile = 0x0800,
        lpNoUser = 0x1000,
        lpUnsupportedVersion = 0x2000,
        lpUnhandledError = 0x4000,
        /// <summary>
        /// From here on the values are no longer written in ascending order; lpKeyAlreadyUsed
        /// (0x101) follows lpUnhandledError (0x4000), and lpDoNotContinue (0x0004) comes last.
        /// </summary>
        lpKeyAlreadyUsed = 0x101,
        lpKeyNotReadable = 0x102,
        lpNoItem = 0x1001,
        lpLicTampered = 0x3FFF,
        lpUnknownLanguage = 0x2001,
        lpSysdateChanged = 0x3FFE,
        lpEntryNotFound = 0x1002,
        lpInvalidType = 0x1003,
        lpModuleExists = 0x1004,
        lpInvalidParameter = 0x1005,
        lpInsufficientLicence = 0x1006,
        lpUserCancel = 0x1388,
        lpWebserviceError = 0xBB9,
        lpModuleIsNo = 0x0003,
        lpNoRegistryAccess = 0x0081,
        lpNotImplemented = 0x2002,
        lpDoNotContinue = (0x0004)
        }

        /// <summary>
        /// NoMasking at 0 is the default, and each level is one below its BulkMaskingTypes
        /// counterpart.
        /// </summary>
        public enum MaskingTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_NoMasking")]
            NoMasking = 0,
            [System.ComponentModel.DescriptionAttribute("Res_NormalMasking")]
            NormalMasking = 1,
            [System.ComponentModel.DescriptionAttribute("Res_HighMasking")]
            HighMasking = 2
        }

        /// <summary>
        /// Implicit numbering from Length at 0 to Other at 3.
        /// </summary>
        public enum Measurement
        {
            Length,
            Speed,
            Area,
            Other
        }

        /// <summary>
        /// Metric at 0 is the default; Imperial is 1.
        /// </summary>
        public enum MeasurementSystem
        {
            [System.ComponentModel.DescriptionAttribute("Res_Metric")]
            Metric = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Imperial")]
            Imperial = 1
        }
        /// <summary>
        /// Values 0 to 4 are explicit, so reordering the lines leaves each member's number intact.
        /// </summary>
        public enum NoLicenseMessageStatus
        {
            MachineIdGenerate = 0,
            LicenseLoad = 1,
            ApplyActivationKeys = 2,
            Cancel = 3,
            Error = 4
        }
        /// <summary>
        /// Person at 0 is the default; the trailing comma after Object is accepted by C#.
        /// </summary>
        public enum ObjectType
        {
            Person = 0,
            Vehicle = 1,
            Object = 2,
        }
        /// <summary>
        /// Na takes 0, so an unset OnOff reads as Na; On and Off are 1 and 2 rather than the 1 and
        /// 0 of a boolean.
        /// </summary>
        public enum OnOff
        {
            Na = 0,
            On = 1,
            Off = 2
        }
        /// <summary>
        /// Numbering starts at 1 and there is no member for 0, so default(OnssiSdkVersion) is an
        /// unnamed value and Enum.IsDefined returns false for it.
        /// </summary>
        public enum OnssiSdkVersion
        {
            [System.ComponentModel.DescriptionAttribute("Res_OnSSIOcularisCS")]
            CS = 1,
            [System.ComponentModel.DescriptionAttribute("Res_OnSSIOcularisES")]
            ES = 2,
        }

        /// <summary>
        /// The numbers 0 to 4 follow the same order as System.IO.Ports.Parity (None, Odd, Even,
        /// Mark, Space), so a cast between the two keeps the meaning.
        /// </summary>
        public enum PTZParity
        {
            [System.ComponentModel.DescriptionAttribute("Res_NoParity")]
            NoParity = 0,
            [System.ComponentModel.DescriptionAttribute("Res_OddParity")]
            OddParity = 1,
            [System.ComponentModel.DescriptionAttribute("Res_EvenParity")]
            EvenParity = 2,
            [System.ComponentModel.DescriptionAttribute("Res_MarkParity")]
            MarkParity = 3,
            [System.ComponentModel.DescriptionAttribute("Res_SpaceParity")]
            SpaceParity = 4
        }

        /// <summary>
        /// Numbering differs from System.IO.Ports.StopBits, where 0 is None, 1 One, 2 Two and 3
        /// OnePointFive. In a direct cast, OneStopBit (0) becomes StopBits.None and One5StopBit (1)
        /// becomes StopBits.One.
        /// </summary>
        public enum PTZStopBits
        {
            [System.ComponentModel.DescriptionAttribute("Res_One")]
            OneStopBit = 0,
            [System.ComponentModel.DescriptionAttribute("Res_OneAndHalf")]
            One5StopBit = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Two")]
            TwoStopBit = 2
        }

        /// <summary>
        /// Play at 0 is the default; ReferenceImage at 2 is a third state alongside Play and Pause.
        /// </summary>
        public enum PlayState
        {
            [System.ComponentModel.DescriptionAttribute("Res_Play")]
            Play = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Pause")]
            Pause = 1,
            [System.ComponentModel.DescriptionAttribute("Res_ReferenceImage")]
            ReferenceImage = 2
        }

        /// <summary>
        /// Loading is 0, so a freshly initialised RefImageState reads as Loading until it is set.
        /// </summary>
        public enum RefImageState
        {
            Loading = 0,
            NoRefImage = 1,
            RefImageAvilable = 2
        }

        /// <summary>
        /// Implicit numbering: CrossingNone 0, CrossingIn 1, CrossingOut 2, CrossingInOut 3.
        /// Numerically 3 equals 1 | 2, although there is no Flags attribute.
        /// </summary>
        public enum RuleCrossingDirection
        {
            CrossingNone,
            CrossingIn,
            CrossingOut,
            CrossingInOut
        }

        /// <summary>
        /// Explicit values 0 to 5, with None at 0 as the default.
        /// </summary>
        public enum RuleScheduleFrequency
        {
            None = 0,
            Always = 1,
            Once = 2,
            Daily = 3,
            Weekly = 4,
            Monthly = 5
        }

        /// <summary>
        /// Active at 0 is the default; Deactivated is 3.
        /// </summary>
        public enum RuleScheduleStatus
        {
            Active = 0,
            ScheduledActive = 1,
            ScheduledNotActive = 2,
            Deactivated = 3
        }

        /// <summary>
        /// Explicit values run 0 to 27 without gaps, but None sits in the middle at 14 rather than
        /// at 0. default(RuleType) is therefore NMDAssetsProtection, and detecting no rule type
        /// means comparing with None.
        /// </summary>
        public enum RuleType
        {
            [System.ComponentModel.DescriptionAttribute("Res_AssetsProtection")]
            NMDAssetsProtection = 0,
            [System.ComponentModel.DescriptionAttribute("Res_CountPeople")]
            CountPeople = 1,
            [System.ComponentModel.DescriptionAttribute("Res_CountVehicle")]
            CountVehicle = 2,
            [System.ComponentModel.DescriptionAttribute("Res_Crowding")]
            Crowding = 3,
            [System.ComponentModel.DescriptionAttribute("Res_ColorDetectorRule")]
            Color_Rule = 4,
            [System.ComponentModel.DescriptionAttribute("Res_Loitering")]
            BehaviorLoitering = 5,
            [System.ComponentModel.DescriptionAttribute("Res_Masking")]
            Masking = 6,
            [System.ComponentModel.DescriptionAttribute("Res_MeasureStickiness")]
            CountStickiness = 7,
            [System.ComponentModel.DescriptionAttribute("Res_RemovalObject")]
            NMDObjectRemoval = 8,
            [System.ComponentModel.DescriptionAttribute("Res_Grouping")]
            BehaviorGrouping = 9,
            [System.ComponentModel.DescriptionAttribute("Res_PersonCrossing")]
            VmdPersonLineCrossing = 10,
            [System.ComponentModel.DescriptionAttribute("Res_PersonMoving")]
            VmdPersonMoving = 11,
            [System.ComponentModel.DescriptionAttribute("Res_PersonTailgating")]
            BehaviorPersonTailgating = 12,
            [System.ComponentModel.DescriptionAttribute("Res_QueueManagement")]
            QueueManagement = 13,
            /// <summary>
            /// None carries the key Res_SelectRuleType rather than a rule name.
            /// </summary>
            [System.ComponentModel.DescriptionAttribute("Res_SelectRuleType")]
            None = 14,
            [System.ComponentModel.DescriptionAttribute("Res_ShutdownMask")]
            ShutdownMask = 15,
            [System.ComponentModel.DescriptionAttribute("Res_SlipAndFall")]
            BehaviorSlipAndFall = 16,
            [System.ComponentModel.DescriptionAttribute("Res_TrafficCongestion")]
            BehaviorTrafficCongestion = 17,
            [System.ComponentModel.DescriptionAttribute("Res_StoppedVehicle")]
            NMDVehicleStopped = 18,
            [System.ComponentModel.DescriptionAttribute("Res_SuspiciousObject")]
            NMDObjectSuspicious = 19,
            [System.ComponentModel.DescriptionAttribute("Res_TrafficObstacle")]
            NMDTrafficObstacle = 20,
            [System.ComponentModel.DescriptionAttribute("Res_VehicleCrossing")]
            VmdVehicleLineCrossing = 21,
            [System.ComponentModel.DescriptionAttribute("Res_VehicleMoving")]
            VmdVehicleMoving = 22,
            [System.ComponentModel.DescriptionAttribute("Res_VehicleTailgating")]
            BehaviorVehicleTailgating = 23,
            [System.ComponentModel.DescriptionAttribute("Res_VirtualTour")]
            VirtualTour = 24,
            [System.ComponentModel.DescriptionAttribute("Res_ViTrack")]
            ViTrack = 25,
            [System.ComponentModel.DescriptionAttribute("Res_VideoQualityMonitor")]
            VQM = 26,
            [System.ComponentModel.DescriptionAttribute("Res_VideoQualityMonitorPtz")]
            VqmPtz = 27,
        }

        /// <summary>
        /// None is 0, QueueManagement 1 and Actions 2; these are sequence numbers, not bits.
        /// </summary>
        public enum RulesAssociated
        {
            None = 0,
            QueueManagement = 1,
            Actions = 2
        }

        /// <summary>
        /// None is 0 and All is 3, which equals SystemSettings | ArchiveSettings (1 | 2). There is
        /// no Flags attribute, but (value &amp; ArchiveSettings) != 0 is true for both
        /// ArchiveSettings and All.
        /// </summary>
        public enum SaveAdminSettings
        {
            None = 0,
            SystemSettings = 1,
            ArchiveSettings = 2,
            All = 3,
        }

        /// <summary>
        /// Calibration is 0 and Rules 1.
        /// </summary>
        public enum SensorConfigurationStep
        {
            Calibration = 0,
            Rules = 1
        }

        /// <summary>
        /// Indoor at 0 is the default; Outdoor is 1.
        /// </summary>
        public enum SensorEnvironment
        {
            [System.ComponentModel.DescriptionAttribute("Res_Indoor")]
            Indoor = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Outdoor")]
            Outdoor = 1
        }

        /// <summary>
        /// Enables, keyed Res_ShowEnabled, is 0 and the default; All is 1 and WithIssues 2.
        /// </summary>
        public enum SensorsFilterTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_ShowEnabled")]
            Enables = 0,
            [System.ComponentModel.DescriptionAttribute("Res_ShowAll")]
            All = 1,
            [System.ComponentModel.DescriptionAttribute("Res_ShowSensorsWithIssues")]
            WithIssues = 2
        }

        /// <summary>
        /// Same values as the first four members of CamerasFilterTypes, from UnMapped at 0 to All
        /// at 3, but there is no None.
        /// </summary>
        public enum SensorsMapFilterTypes
        {
            UnMapped,
            Mapped,
            DiscoveredNow,
            All
        } ;

        /// <summary>
        /// Dark at 0 is the default skin; Light is 1.
        /// </summary>
        public enum SkinTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_Dark_Skin")]
            Dark = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Light_Skin")]
            Light = 1,
        }

        /// <summary>
        /// Sunday at 0 and Monday at 1 match System.DayOfWeek, so a cast to DayOfWeek gives the
        /// same day.
        /// </summary>
        public enum StartOfWeekDays
        {
            [System.ComponentModel.DescriptionAttribute("Res_Sunday")]
            Sunday = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Monday")]
            Monday = 1
        }

        /// <summary>
        /// Implicit numbering from ObjectCount at 0 to AverageWaitTime at 6.
        /// </summary>
        public enum StatisticsParamType
        {
            ObjectCount,
            AverageObjectRate,
            AverageSpeed,
            AverageSize,
            AverageOccupancy,
            AverageCoverage,
            AverageWaitTime
        }
        /// <summary>
        /// Normal 0, Medium 1 and High 2 ascend with severity, so numeric comparison ranks them.
        /// </summary>
        public enum SystemMessageSeverity
        {
            Normal ,
            Medium ,
            High
        }
        /// <summary>
        /// Eleven members, numbered implicitly from Agent at 0 to WsClient at 10.
        /// </summary>
        public enum SystemMessageSource
        {
            Agent,
            VideoSensor,
            Lbs,
            As,
            Vap,
            Vms,
            VmsProxy,
            Db,
            License,
            VmsCamera,
            WsClient
        }
        /// <summary>
        /// All is 0 and the default. ClientDisconnected takes 5 and comes after Other, so numeric
        /// order does not place it next to ClientConnected at 1.
        /// </summary>
        public enum SystemMessagesAdditionalFilter
        {
            [System.ComponentModel.DescriptionAttribute("RES_All")]
            All= 0,
            [System.ComponentModel.DescriptionAttribute("Res_ClientConnected")]
            ClientConnected = 1,
            [System.ComponentModel.DescriptionAttribute("Res_License1")]
            License= 2,
            [System.ComponentModel.DescriptionAttribute("Res_VMSVAP")]
            VmsVap = 3,
            [System.ComponentModel.DescriptionAttribute("Res_Other1")]
            Other = 4,
            [System.ComponentModel.DescriptionAttribute("Res_ClientDisconnected")]
            ClientDisconnected = 5,
        }

        /// <summary>
        /// Minutes, Hours and Days ascend from 0 to 2 in order of unit length.
        /// </summary>
        public enum TimeUnits
        {
            [System.ComponentModel.DescriptionAttribute("Res_Minutes1")]
            Minutes = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Hours")]
            Hours = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Days")]
            Days = 2
        }

        /// <summary>
        /// Expanded at 0 is the default; Collapsed is 1.
        /// </summary>
        public enum TreeDefaultTypes
        {
            [System.ComponentModel.DescriptionAttribute("Res_Expanded")]
            Expanded = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Collapsed")]
            Collapsed = 1
        }

        /// <summary>
        /// None is 0 with key Res_SelectVMSType, so default(VMSType) is None; the values then run
        /// without gaps to UltraIP at 17.
        /// </summary>
        public enum VMSType
        {
            [System.ComponentModel.DescriptionAttribute("Res_SelectVMSType")]
            None = 0,
            [System.ComponentModel.DescriptionAttribute("Res_MilestoneEnterprise")]
            MilestoneEnterprise = 1,
            [System.ComponentModel.DescriptionAttribute("Res_MilestoneCorporate")]
            MilestoneCorporate = 2,
            [System.ComponentModel.DescriptionAttribute("Res_GenetecSC")]
            GenetecSecurity = 3,
            [System.ComponentModel.DescriptionAttribute("Res_GenetecOmnicast")]
            GenetecOmnicast = 4,
            [System.ComponentModel.DescriptionAttribute("Res_OnSSI")]
            Onssi = 5,
            [System.ComponentModel.DescriptionAttribute("Res_Verint")]
            Verint = 6,
            [System.ComponentModel.DescriptionAttribute("Res_Valnebex")]
            Valnebex = 7,
            [System.ComponentModel.DescriptionAttribute("Res_Cisco")]
            Cisco = 8,
            [System.ComponentModel.DescriptionAttribute("Res_Dvtel")]
            Dvtel = 9,
            [System.ComponentModel.DescriptionAttribute("Res_CiscoVSOM")]
            CiscoVSOM = 10,
            [System.ComponentModel.DescriptionAttribute("Res_Pelco")]
            Pelco = 11,
            [System.ComponentModel.DescriptionAttribute("Res_Geutebruck")]
            Geutebruck = 12,
            [System.ComponentModel.DescriptionAttribute("Res_ISS")]
            ISS = 13,
            [System.ComponentModel.DescriptionAttribute("Res_FlirLatitude")]
            FlirLatitude = 14,
            [System.ComponentModel.DescriptionAttribute("Res_Hanwha")]
            Hanwha = 15,
            [System.ComponentModel.DescriptionAttribute("Res_Siemens")]
            Siemens = 16,
            [System.ComponentModel.DescriptionAttribute("Res_UltraIP")]
            UltraIP = 17,
        }

        /// <summary>
        /// Shares Ok at 0 with ConnectedStatus, but Unknown, Overloaded and Busy sit at 1, 3 and 4
        /// here against 4, 2 and 3 there; Loaded at 2 has no counterpart.
        /// </summary>
        public enum ViAsStatus
        {
            [System.ComponentModel.DescriptionAttribute("Res_OK")]
            Ok = 0,
            [System.ComponentModel.DescriptionAttribute("Res_Unknown")]
            Unknown = 1,
            [System.ComponentModel.DescriptionAttribute("Res_Loaded")]
            Loaded = 2,
            [System.ComponentModel.DescriptionAttribute("Res_Overloaded")]
            Overloaded = 3,
            [System.ComponentModel.DescriptionAttribute("Res_Busy")]
            Busy =4
        }
        /// <summary>
        /// Unassigned at 0 is the default; Vap is 1 and Embedded 2.
        /// </summary>
        public enum VmsAgentType
        {
            Unassigned,
            Vap,
            Embedded,
        }
        /// <summary>
        /// Implicit numbering from VmsAdded at 0 to VmsDeleted at 2; the trailing comma and the
        /// semicolon after the brace change nothing.
        /// </summary>
        public enum VmsOperations
        {
            VmsAdded,
            VmsUpdated,
            VmsDeleted,

        };
     
        /// <summary>
        /// Sensor is 0 and BulkSensors 1.
        /// </summary>
        public enum VqmMode
        {
            Sensor = 0, 
            BulkSensors = 1
        }

        /// <summary>
        /// The underlying type is int. ViOk is 0 and every other member is negative, so value &lt;
        /// 0 separates the error members from ViOk.
        /// </summary>
        public enum WebServiceError
        {
            ViGeneralError = -1 ,
            ViNotImplemented =-2147467263 ,
            ViUnexpected = -2147418113 ,
            ViOutOfMemory = -2147024882 ,
            ViInvalidParameter = -2147024809 ,
            ViNoInterface = -2147467262 ,
            ViPointer = -2147467261 ,
            ViHandle = -2147024890 ,
            ViAbort = -2147467260 ,
            ViFail = -2147467259 ,
            ViIgnore = -2147483642 ,
            ViOk = 0 ,
            /// <summary>
            /// Custom codes start at ViReservedCustomCode and rise by exactly one per member
            /// through ViOnlyOneVmsType at -1610612684, 53 members in all; the next unused number
            /// in this run is -1610612683.
            /// </summary>
            ViReservedCustomCode = -1610612736 ,
            ViInvalidXml = -1610612735 ,
            ViInvalidData = -1610612734 ,
            ViFoundNone = -1610612733 ,
            ViNotInitialized = -1610612732 ,
            ViAlreadyInitialized = -1610612731 ,
            ViFailedToOpenPluginsFactory = -1610612730 ,
            ViFailedToCreatePlugin = -1610612729 ,
            ViNotAVmsAdapterPlugin = -1610612728 ,
            ViBufferTooSmall = -1610612727 ,
            ViVendorApiInitError = -1610612726 ,
            ViFailedToConnect = -1610612725 ,
            ViTimeError = -1610612724 ,
            ViLoginFail = -1610612723 ,
            ViFailedToLaunchExternalExe = -1610612722 ,
            ViExternalExeFailed = -1610612721 ,
            ViStuckDirectshowGraph = -1610612720 ,
            ViTooManyStuckDirectshowGraphs = -1610612719 ,
            ViFailedToCreateThread = -1610612718 ,
            ViFailedToCreateGraph = -1610612717 ,
            ViFailedToAddGraphSource = -1610612716 ,
            ViFailedToRenderGraph = -1610612715 ,
            ViUnsupportedFrameFormat = -1610612714 ,
            ViUnsupportedMediaNoGraph = -1610612713 ,
            ViAccessDenied = -1610612712 ,
            ViUnresigteredDirectShowComponent = -1610612711 ,
            ViFailedToCreateInstance = -1610612710 ,
            ViFailedToJumpToOffsetInFile = -1610612709 ,
            ViFailedToRunGraph = -1610612708 ,
            ViFailedToLoadFileForPlayback = -1610612707 ,
            ViConnectToVmsSuccess = -1610612706 ,
            ViConnectToVmsFailed = -1610612705 ,
            ViDirectshowFilterInstalled = -1610612704 ,
            ViDirectShowFilterNotInstalled = -1610612703 ,
            ViVmsSdkInstalled = -1610612702 ,
            ViVmsSdkNotInstalled = -1610612701 ,
            ViPluginWasNotSet = -1610612700 ,
            ViUnknownEntityIdentifier = -1610612699 ,
            ViUnknownCommandIdentifier = -1610612698 ,
            ViDuplicateAssignment = -1610612697 ,
            ViVmsManagerNotConnected = -1610612696 ,
            ViVmsNoVideo = -1610612695 ,
            ViNoVaps = -1610612694 ,
            ViConnectToVmsNoCamerasYet = -1610612693 ,
            ViStatusUnknown = -1610612692 ,
            ViSyncCallErrorError = -1610612691 ,
            ViSyncCallErrorTimeout = -1610612690 ,
            ViDbError = -1610612689 ,
            ViVapOverloaded = -1610612688 ,
            ViVapNotConnected = -1610612687 ,
            ViMissingSensorsToDelete = -1610612686 ,
            ViNoWorkModeForPluginParameters = -1610612685 ,
            ViOnlyOneVmsType = -1610612684 ,
            /// <summary>
            /// ViPrerquisiteErrorFirst and ViPrerequisitesErrorOk share -1342177280. C# allows the
            /// duplicate, but Enum.ToString and Enum.GetName may return either name for that
            /// number. Last equals First plus 65535, which bounds the prerequisite range.
            /// </summary>
            ViPrerquisiteErrorFirst = -1342177280 ,
            ViPrerquisiteErrorLast = -1342111745 ,
            ViPrerequisitesErrorOk = -1342177280 ,
            /// <summary>
            /// Each prerequisite code is First plus a distinct power of two (1, 2, 4, 8, 16, 32,
            /// 64, 128, 256 and 512), so any sum of these offsets stays between First and Last.
            /// </summary>
            ViVmsPluginSdkNotInstalled = -1342177279 ,
            ViVmsPluginDsfNotInstalled = -1342177278 ,
            ViVmsDirectShowNotInstalled = -1342177276 ,
            ViVmsMissingCertificate = -1342177272 ,
            ViVmsWrongCertificate = -1342177264 ,
            ViVmsMissingExeConfig = -1342177248 ,
            ViVmsSampleGrabberNotInstalled = -1342177216 ,
            ViVmsMissingPelnoNixPluginConnector = -1342177152 ,
            ViVmsVerintPluginSdkAddOnNotInstalled = -1342177024 ,
            ViVmsPluginSdkPrerequisiteNotInstalled = -1342176768
        }
    }
}

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// Declared at namespace level, outside CommonEnums, so callers write AdminViewState without a
    /// prefix; members number from License at 0 to SystemMessages at 10.
    /// </summary>
    public enum AdminViewState
    {
        License,
        UserManagement,
        StorageManagement,
        VmsServers,
        VmsCameras,
        Agents,
        Discovery,
        Schedules,
        AslManagement,
        ViAS,
        SystemMessages
    }

    /// <summary>
    /// Sensors is 0 and Properties 1.
    /// </summary>
    public enum PelnoNixewState
    {
        Sensors,
        Properties,
    }
    
    /// <summary>
    /// Each member is a distinct power of two, from 1 (2^0) to 16777216 (2^24), so one int can hold
    /// several conditions at once and each is tested with a bitwise AND. There is no Flags
    /// attribute and no zero member, so a word with no bits set, or with several, matches no single
    /// name and ToString prints it as a number.
    /// </summary>
    public enum GATEWAY_SENSOR_STATUS
    {
        GATEWAY_SENSOR_STATUS_ACTIVE = 1,   /*!< Sensor is active. */
        GATEWAY_SENSOR_STATUS_ALARM = 2,  /*!< A-priori defined alarm event occurred. */
        GATEWAY_SENSOR_STATUS_NO_VIDEO = 4,  /*!< No video, i.e. sensor is not active. */
        GATEWAY_SENSOR_STATUS_NO_COMM = 8,  /*!< No communication with the sensor. */
        GATEWAY_SENSOR_STATUS_BAD_QUALITY = 16,  /*!< Bad image quality . */
        GATEWAY_SENSOR_STATUS_DETECTION_MALFUNCTION = 32,  /*!< Detection is not working. */
        GATEWAY_SENSOR_STATUS_IMAGE_BLOCKED = 64,  /*!< Video image is blocked. */
        GATEWAY_SENSOR_STATUS_IMAGE_SATURATED = 128,  /*!< Video image is saturated. */
        GATEWAY_SENSOR_STATUS_IMAGE_DARK = 256,  /*!< Video image gray level is low. */
        GATEWAY_SENSOR_STATUS_IMAGE_NOISY = 512,  /*!< Video image/stream is noisy. */
        GATEWAY_SENSOR_STATUS_LICENSE_PROBLEM = 1024,  /*!< License problem. */
        GATEWAY_SENSOR_STATUS_IMAGE_SHAKE = 2048,  /*!< Video image/stream has shake problem. */
        GATEWAY_SENSOR_STATUS_FEATURE_TIMEOUT = 4096,  /*!< Sensor does not response to a remote command. */
        GATEWAY_SENSOR_STATUS_PTZ_MANUAL = 8192,  /*!< The PTZ device is in manual mode. */
        GATEWAY_SENSOR_STATUS_PTZ_AUTOMATIC = 16384,  /*!< The PTZ device is in automatic mode.*/
        GATEWAY_SENSOR_STATUS_PTZ_TRACKING = 32768, /*!< The PTZ device is in tracking mode. */
        GATEWAY_SENSOR_STATUS_PTZ_MOVING = 65536, /*! The PTZ device is in the moving mode. */
        GATEWAY_SENSOR_STATUS_PTZ_PRESET_LOCK = 131072, /* The PTZ device stopped in a preset because it received too many movements */
        GATEWAY_SENSOR_STATUS_PTZ_TOURING = 262144, /* THE PTZ device is in touring mode. */
        GATEWAY_SENSOR_STATUS_ASL_PROCESS = 524288, /* ASL is running now */
        GATEWAY_SENSOR_STATUS_LOW_FRAME_RATE = 1048576, /* Low FPS event is active */
        GATEWAY_SENSOR_STATUS_ASL_FAILURE = 2097152, /* ASL Failed */
        GATEWAY_SENSOR_STATUS_NO_AGENT = 4194304, /* No agent */
        GATEWAY_SENSOR_STATUS_OVERWRITE_RULE = 8388608,/*  Rule was overwritten */
        GATEWAY_SENSOR_STATUS_BW_OPTIMIZATION = 16777216 /*  BW optimization */
    }

    /// <summary>
    /// VI Rule view state enum
    /// </summary>
    public enum RuleViewState
    {
        /// <summary>
        /// Implicit numbering from Attributes at 0 to SpecialRules at 4.
        /// </summary>
        Attributes,
        Schedule,
        RuleActions,
        Advanced,
        SpecialRules
    }

    /// <summary>
    /// Enum that represents the different status images in the sensors and rules tab.
    /// </summary>
    public enum SensorStatusImageEnum
    {
        /// <summary>
        /// Normal at 0 is the default image; BwOptimization is last at 7.
        /// </summary>
        Normal,
        Disabled,
        Alarm,
        Malfunction,
        AslInProgress,
        VideoIssue,
        OverwriteRule,
        BwOptimization // Represents a situation that rules are turned off to reduce the BW.
    }

    /// <summary>
    /// VI Sensor view state enum
    /// </summary>
    public enum SensorViewState
    {
        /// <summary>
        /// Implicit numbering from Overview at 0 to PtzPresets at 7.
        /// </summary>
        Overview,
        Rules,
        AnalyticsEvents,
        VideoIndexing,
        Calibration,
        Advanced,
        Ptz,
        PtzPresets
    }
    /// <summary>
    /// VI Site view state enum
    /// </summary>
    public enum SiteViewState
    {
        /// <summary>
        /// Both SiteViewState and SystemViewState number Sensors 0, Rules 1 and the events view 2.
        /// The third name differs by one letter (AnalyticsEvents here, AnalyticEvents there), so
        /// Enum.Parse of one name into the other fails, while a numeric cast keeps 2.
        /// </summary>
        Sensors,
        Rules,
        AnalyticsEvents
    }

    /// <summary>
    /// VI Installation view state enum
    /// </summary>
    public enum SystemViewState
    {
        Sensors,
        Rules,
        AnalyticEvents
    }
}
