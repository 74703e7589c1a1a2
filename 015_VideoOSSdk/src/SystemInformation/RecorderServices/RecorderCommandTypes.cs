/*
 * Holds the wire types of the recorder command service and the typed completion arguments its
 * asynchronous calls raise. XmlSerializer maps each public field to an XML element, so renaming or
 * retyping a field changes the XML read or written. TimeDuration and GetVersionCompletedEventArgs
 * share names with types in VideoOS.Common.Proxy.Server but are distinct types, and this
 * TimeDuration is serialized in a different XML namespace, so code that imports both namespaces
 * must qualify them. Each completion class only forwards its four arguments to
 * CompletedEventArgs<T>, whose Result throws on error or cancellation and otherwise casts the
 * first result element.
 */
using System;
using System.Xml.Serialization;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation.RecorderServices
{
    // Data classes and completed-event arguments of the RecorderCommandService web reference.
    // Every type is serialized in the service namespace; members are elements of the same name.

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class TimeDuration
    {
        /// <remarks/>
        public long MicroSeconds;
    }

    /// <summary>PTZ arguments as sent over the wire: name/value pairs per axis.</summary>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class PTZArgs
    {
        /// <remarks/>
        public PTZPairDouble[] movement;
        /// <remarks/>
        public PTZPairDouble[] speed;
        /// <remarks/>
        public PTZPairBoolean[] automatic;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class PTZPairDouble
    {
        /// <remarks/>
        public string name;
        /// <remarks/>
        public double value;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class PTZPairBoolean
    {
        /// <remarks/>
        public string name;
        /// <remarks/>
        public bool value;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class SequenceEntry
    {
        /// <remarks/>
        public DateTime TimeBegin;
        /// <remarks/>
        public DateTime TimeTrigged;
        /// <remarks/>
        public DateTime TimeEnd;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class TimeLineInformationData
    {
        /// <remarks/>
        public Guid DeviceId;
        /// <remarks/>
        public Guid Type;
        /// <remarks/>
        public DateTime BeginTime;
        /// <remarks/>
        public TimeDuration Interval;
        /// <remarks/>
        public int Count;
        /// <remarks/>
        public string Data;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class SequenceType { }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class ImageMask { }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class Size { }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class SmartSearchStatus { }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class SmartSearchResult { }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class LiveStreamDevice { }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class JPEGData { }

    /// <remarks/>
    [XmlType(Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class MulticastInfo { }

    /// <remarks/>
    public class GetVersionCompletedEventArgs : CompletedEventArgs<int>
    {
        /// <summary>
        /// Result unboxes r[0] as int, so the first result element must be a boxed int.
        /// </summary>
        internal GetVersionCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class PTZGetAbsolutePositionCompletedEventArgs : CompletedEventArgs<PTZArgs>
    {
        /// <summary>
        /// Result is the PTZArgs in r[0]; any of its three arrays that is absent from the reply
        /// stays null.
        /// </summary>
        internal PTZGetAbsolutePositionCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class PresetGetListCompletedEventArgs : CompletedEventArgs<string[]>
    {
        /// <summary>
        /// Result is the string array in r[0]; its entries are not parsed or checked here.
        /// </summary>
        internal PresetGetListCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class OutputGetStateCompletedEventArgs : CompletedEventArgs<IOState>
    {
        /// <summary>
        /// Result casts r[0] to IOState, the same type InputGetStateCompletedEventArgs returns.
        /// </summary>
        internal OutputGetStateCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SequencesGetTypesCompletedEventArgs : CompletedEventArgs<SequenceType[]>
    {
        /// <summary>
        /// SequenceType declares no fields, so each element of Result is an object that carries no
        /// data from the reply.
        /// </summary>
        internal SequencesGetTypesCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SequencesGetCompletedEventArgs : CompletedEventArgs<SequenceEntry[]>
    {
        /// <summary>
        /// Each SequenceEntry holds its begin, trigger and end times as DateTime values.
        /// </summary>
        internal SequencesGetCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SequencesGetAroundCompletedEventArgs : CompletedEventArgs<SequenceEntry[]>
    {
        /// <summary>
        /// Same result shape as SequencesGetCompletedEventArgs: an array of SequenceEntry.
        /// </summary>
        internal SequencesGetAroundCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SequencesGetAroundWithSpanCompletedEventArgs : CompletedEventArgs<SequenceEntry[]>
    {
        /// <summary>
        /// Also an array of SequenceEntry; only the call it completes differs.
        /// </summary>
        internal SequencesGetAroundWithSpanCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class TimeLineInformationGetCompletedEventArgs : CompletedEventArgs<TimeLineInformationData[]>
    {
        /// <summary>
        /// TimeLineInformationCollection.CreateTimeLineInformationCollection reads
        /// Interval.MicroSeconds of each entry, so every entry passed to it needs Interval set.
        /// </summary>
        internal TimeLineInformationGetCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SmartSearchStartCompletedEventArgs : CompletedEventArgs<Guid>
    {
        /// <summary>
        /// Result unboxes r[0] as a Guid.
        /// </summary>
        internal SmartSearchStartCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SmartSearchGetStatusCompletedEventArgs : CompletedEventArgs<SmartSearchStatus>
    {
        /// <summary>
        /// SmartSearchStatus declares no fields, so Result only shows whether a status object came
        /// back.
        /// </summary>
        internal SmartSearchGetStatusCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SmartSearchGetResultCompletedEventArgs : CompletedEventArgs<SmartSearchResult>
    {
        /// <summary>
        /// SmartSearchResult is likewise field-less, so Result carries no deserialized members.
        /// </summary>
        internal SmartSearchGetResultCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class JPEGGetAtCompletedEventArgs : CompletedEventArgs<JPEGData>
    {
        /// <summary>
        /// JPEGData declares no fields, so all three JPEG completion types return objects without
        /// any deserialized members.
        /// </summary>
        internal JPEGGetAtCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class JPEGGetAtOrBeforeCompletedEventArgs : CompletedEventArgs<JPEGData>
    {
        /// <summary>
        /// Same JPEGData result as JPEGGetAtCompletedEventArgs.
        /// </summary>
        internal JPEGGetAtOrBeforeCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class JPEGGetAtOrAfterCompletedEventArgs : CompletedEventArgs<JPEGData>
    {
        /// <summary>
        /// Same JPEGData result as the other two JPEG completion types.
        /// </summary>
        internal JPEGGetAtOrAfterCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class InputGetStateCompletedEventArgs : CompletedEventArgs<IOState>
    {
        /// <summary>
        /// Result casts r[0] to IOState.
        /// </summary>
        internal InputGetStateCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class StartRecordingCompletedEventArgs : CompletedEventArgs<bool>
    {
        /// <summary>
        /// Result unboxes r[0] as bool; a cancelled or failed call throws before the cast is
        /// reached.
        /// </summary>
        internal StartRecordingCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class MulticastStartCompletedEventArgs : CompletedEventArgs<MulticastInfo[]>
    {
        /// <summary>
        /// Result is an array of the field-less MulticastInfo, so only its length carries
        /// information.
        /// </summary>
        internal MulticastStartCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }
}
