using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// The order of names sets their values from 0, so insert new states only at the end if values
    /// are stored or compared.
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

    public enum PelnoNixewState
    {
        Sensors,
        Properties,
    }
    
    /// <summary>
    /// Each member is a distinct power of two, so one status value can hold several flags. For
    /// example ACTIVE plus ALARM gives 3. A new member needs the next free bit, 33554432.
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
        /// <summary>
        /// The lock follows from receiving too many movements.
        /// </summary>
        GATEWAY_SENSOR_STATUS_PTZ_PRESET_LOCK = 131072, /* The PTZ device stopped in a preset because it received too many movements */
        GATEWAY_SENSOR_STATUS_PTZ_TOURING = 262144, /* THE PTZ device is in touring mode. */
        GATEWAY_SENSOR_STATUS_ASL_PROCESS = 524288, /* ASL is running now */
        GATEWAY_SENSOR_STATUS_LOW_FRAME_RATE = 1048576, /* Low FPS event is active */
        GATEWAY_SENSOR_STATUS_ASL_FAILURE = 2097152, /* ASL Failed */
        GATEWAY_SENSOR_STATUS_NO_AGENT = 4194304, /* No agent */
        GATEWAY_SENSOR_STATUS_OVERWRITE_RULE = 8388608,/*  Rule was overwritten */
        /// <summary>
        /// No comma after the last member, so a new member needs one added here first.
        /// </summary>
        GATEWAY_SENSOR_STATUS_BW_OPTIMIZATION = 16777216 /*  BW optimization */
    }

    /// <summary>
    /// VI Rule view state enum
    /// </summary>
    public enum RuleViewState
    {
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
        Normal,
        Disabled,
        Alarm,
        Malfunction,
        AslInProgress,
        VideoIssue,
        OverwriteRule,
        /// <summary>
        /// Rules are turned off here to save bandwidth, not because of a fault.
        /// </summary>
        BwOptimization // Represents a situation that rules are turned off to reduce the BW.
    }

    /// <summary>
    /// VI Sensor view state enum
    /// </summary>
    public enum SensorViewState
    {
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
        /// Same names as SystemViewState, but a different third one, AnalyticsEvents against
        /// AnalyticEvents.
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
