/*
 * Declares event delegate types for agent, status and entity notifications, and the model
 * contracts for calibration drawing data, agents and analytic events. Each delegate takes a sender
 * and an args class from Common_Data. IAgent inherits Name through IEntity, which
 * CommonUtils.IsEntityNameExists reads.
 */
using System;
using System.Collections.Generic;
using log4net;
using MiraTia.Data.Contracts;
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
#pragma warning disable 1591
    /// <summary>
    /// Warning 1591, for a public member without an XML comment, is disabled only around these four
    /// delegate declarations and restored right after them.
    /// </summary>
    public delegate void AddAgentsCompletedEventHandler(object sender, MiraTia.Data.Contracts.Common_Data.AddAgentsCompletedArgs args);
    public delegate void ASStatusChangedEventHandler(object sender, MiraTia.Data.Contracts.Common_Data.ASStatusChangedEventsArgs args);
    public delegate void AddEntityHandler(object sender, MiraTia.Data.Contracts.Common_Data.AddEntityEventArgs args);
    public delegate void AddAgentFailedEventHandler(object sender, MiraTia.Data.Contracts.Common_Data.AddAgentFailedArgs args);
#pragma warning restore 1591


    /// <summary>
    /// Extends IDrawingInfo with a radius, start and end points in WPF coordinates, a length, a
    /// size and two flags. Every member has a setter.
    /// </summary>
    public interface ICalibrationInfo : IDrawingInfo
    {
        int Radius { get; set; }
        System.Windows.Point StartPoint { get; set; }
        System.Windows.Point EndPoint { get; set; }
        double Length { get; set; }
        double Size { get; set; }
        bool Selected { get; set; }
        bool IsInsideCircle { get; set; }
    }

    public interface IAgent : IEntity, IMiraTiaModel
    {

        /// <summary>
        /// IP address of the agent
        /// </summary>
        string IpAddress { get; set; }

        uint AttachmentId { get; set; }

        /// <summary>
        /// Port number
        /// </summary>
        string Port { get; set; }

        /// <summary>
        /// Agent's device type
        /// </summary>
        string DeviceType { get; set; }

        string DeviceFirmware { get; set; }

        /// <summary>
        /// Agent's software version
        /// </summary>
        string AgentVersion { get; set; }


        /// <summary>
        /// ConnectedStatus is settable while IsConnected below is read-only, so any link between
        /// the two is left to the implementation.
        /// </summary>
        CommonEnums.ConnectedStatus ConnectedStatus { get; set; }

        int ChildrenCount { get; set; }


        bool IsAsConnected { get; set; }

        DateTime LastAsConnection { get; set; }

        bool IsConnected { get; }

        IEnumerable<IPtzInterface> PtzInterfaces { get; set; }

        bool IsActive { get; set; }

        string SiteAssosiated { get; set; }

    }

    public interface IAnalyticEvent : IMiraTiaModel
    {
        /// <summary>
        /// Uses the non-generic EventHandler, so handlers receive plain EventArgs.
        /// </summary>
        event System.EventHandler ImageRecievedEvent;

        string SiteName { get; set; }

        string SensorName { get; set; }

        string PresetName { get; set; }

        uint PresetId { get; set; }

        DateTime Time { get; set; }

        string RuleName { get; set; }

        uint RuleId { get; set; }

        uint DescriptionId { get; set; }

        /// <summary>
        /// EventImage holds raw bytes, and HasImage is a separate settable flag, so this contract
        /// does not tie the two together.
        /// </summary>
        Byte[] EventImage { get; set; }

        uint SensorId { get; set; }

        string ExternalId { get; set; }

        int VmsId { get; set; }

        int AgentPort { get; set; }


        string SourceSensorDeviceType { get; set; }

        bool HasImage { get; set; }

        bool IsVisible { get; set; }

        /// <summary>
        /// A nullable bool, so it has three states: true, false, and null when no value is set.
        /// </summary>
        bool? Classifucation { get; set; }



        int LocalId { get; set; }

        double Size { get; set; }

        double Speed { get; set; }

        double AspectRatio { get; set; }
    }
}
