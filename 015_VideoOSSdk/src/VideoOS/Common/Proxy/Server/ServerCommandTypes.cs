/*
 * Declares the XML wire types of the server command service and the typed completion arguments of
 * its asynchronous calls. The configuration types nest as ConfigurationInfo, RecorderInfo,
 * CameraInfo, PtzSettings and PresetInfo: RecorderCollection builds one Recorder per entry of
 * Recorders, and Preset turns PresetInfo.Number into its text. Devices share DeviceId and Name
 * through DeviceInfo, and groups share GroupId through GroupInfo. Many classes declare no fields,
 * so their elements deserialize into empty objects. CompletedEventArgs<T> is the base of every
 * completion class here and in RecorderServices; each subclass only fixes T and forwards its
 * arguments.
 */
namespace VideoOS.Common.Proxy.Server {
    using System;
    using System.Xml.Serialization;

    // Data classes and completed-event arguments of the ServerCommandService web reference. Every
    // type is serialized in the service namespace; members are elements of the same name.

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class TimeDuration {
        /// <remarks/>
        public long MicroSeconds;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class LoginInfo {
        /// <remarks/>
        public string Token;
        /// <remarks/>
        public TimeDuration TimeToLive;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class ConfigurationInfo {
        /// <remarks/>
        public AlertTypeGroupInfo[] AlertTypeGroups;
        /// <remarks/>
        public AlertTypeInfo[] AlertTypes;
        /// <remarks/>
        public ApplicationSecurityInfo ApplicationAccess;
        /// <remarks/>
        public CameraGroupInfo[] CameraGroups;
        /// <remarks/>
        public DeviceMappingInfo[] DeviceMappings;
        /// <remarks/>
        public EventTypeGroupInfo[] EventTypeGroups;
        /// <remarks/>
        public EventTypeInfo[] EventTypes;
        /// <remarks/>
        public int FailoverCheckInterval;
        /// <remarks/>
        public InputGroupInfo[] InputGroups;
        /// <remarks/>
        public LicenseInfo[] Licenses;
        /// <remarks/>
        public MatrixMonitorInfo[] MatrixMonitors;
        /// <remarks/>
        public MicrophoneGroupInfo[] MicrophoneGroups;
        /// <remarks/>
        public OutputGroupInfo[] OutputGroups;
        /// <remarks/>
        public RecorderInfo[] Recorders;
        /// <remarks/>
        public SpeakerGroupInfo[] SpeakerGroups;
        /// <remarks/>
        public SystemEventTypeInfo[] SystemEventTypes;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class RecorderInfo {
        /// <remarks/>
        public Guid RecorderId;
        /// <remarks/>
        public string Name;
        /// <remarks/>
        public string WebServerUri;
        /// <remarks/>
        public string XmlEncoding;
        /// <remarks/>
        public CameraInfo[] Cameras;
        /// <remarks/>
        public MicrophoneInfo[] Microphones;
        /// <remarks/>
        public SpeakerInfo[] Speakers;
        /// <remarks/>
        public OutputInfo[] Outputs;
    }

    /// <summary>Base of the device descriptions: the id and name every device has.</summary>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class DeviceInfo {
        /// <remarks/>
        public Guid DeviceId;
        /// <remarks/>
        public string Name;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class CameraInfo : DeviceInfo {
        /// <remarks/>
        public PtzSettings PtzSettings;
        /// <remarks/>
        public StreamInfo[] Streams;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class StreamInfo {
        /// <remarks/>
        public string Name;
        /// <remarks/>
        public Guid StreamId;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class PtzSettings {
        /// <remarks/>
        public PresetInfo[] Presets;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class PresetInfo {
        /// <remarks/>
        public int Number;
        /// <remarks/>
        public string Name;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class MicrophoneInfo : DeviceInfo {
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class SpeakerInfo : DeviceInfo {
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class OutputInfo : DeviceInfo {
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class MatrixMonitorInfo : DeviceInfo {
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class AlertTypeInfo {
        /// <remarks/>
        public Guid AlertTypeId;
        /// <remarks/>
        public string Name;
        /// <remarks/>
        public string Description;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class EventTypeInfo {
        /// <remarks/>
        public Guid EventTypeId;
        /// <remarks/>
        public string Name;
        /// <remarks/>
        public string Description;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class AlertOccurrence {
        /// <remarks/>
        public Guid AlertId;
        /// <remarks/>
        public DateTime Time;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class KeyValue {
        /// <remarks/>
        public string Key;
        /// <remarks/>
        public string Value;
    }

    /// <summary>Base of the group descriptions.</summary>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class GroupInfo {
        /// <remarks/>
        public Guid GroupId;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class AlertTypeGroupInfo : GroupInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class CameraGroupInfo : GroupInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class EventTypeGroupInfo : GroupInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class InputGroupInfo : GroupInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class MicrophoneGroupInfo : GroupInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class OutputGroupInfo : GroupInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class SpeakerGroupInfo : GroupInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class ApplicationSecurityInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class DeviceMappingInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class LicenseInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class SystemEventTypeInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class SmartClientVersion { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class DictionaryEntry { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class ViewGroupInfo { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class ViewGroup { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class ViewGroupData { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class CustomSetting { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class CustomSettingData { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class Change { }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public enum SetCustomSettingResultType {
        /// <remarks/>
        UnspecifiedError,
        /// <remarks/>
        Success,
    }

    /// <summary>Completed-event arguments carrying the first result of an asynchronous call.</summary>
    public class CompletedEventArgs<T> : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The full results array of the finished call; Result reads only element 0.
        /// </summary>
        private object[] results;

        /// <summary>
        /// The exception, cancellation flag and user state go to AsyncCompletedEventArgs, which
        /// exposes them as Error, Cancelled and UserState.
        /// </summary>
        internal CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Keeps the caller's array reference; nothing is cast until Result is read, so a wrong
            // element type surfaces there as InvalidCastException.
            this.results = results;
        }

        /// <remarks/>
        public T Result {
            get {
                // Throws InvalidOperationException when the call was cancelled and
                // TargetInvocationException wrapping Error when it failed, so the results array is
                // read only after a completed call.
                this.RaiseExceptionIfNecessary();
                // Example: results {42} with T int gives 42; a value-type T needs r[0] boxed as
                // exactly that type, while a reference-type T also accepts null.
                return ((T)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public class GetVersionCompletedEventArgs : CompletedEventArgs<int> {
        /// <summary>
        /// Result unboxes an int from r[0]; RecorderServices has its own class of this name, so the
        /// namespace decides which completion type a handler receives.
        /// </summary>
        internal GetVersionCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class GetServerVersionCompletedEventArgs : CompletedEventArgs<string> {
        /// <summary>
        /// Result is r[0] cast to string, and a null element stays null.
        /// </summary>
        internal GetServerVersionCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class LoginCompletedEventArgs : CompletedEventArgs<LoginInfo> {
        /// <summary>
        /// Result is a LoginInfo with Token and TimeToLive; the lifetime is a TimeDuration held in
        /// MicroSeconds, so 30 seconds reads as 30000000.
        /// </summary>
        internal LoginCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class GetSmartClientVersionCompletedEventArgs : CompletedEventArgs<SmartClientVersion> {
        /// <summary>
        /// SmartClientVersion declares no fields, so Result is either an object with no data or
        /// null.
        /// </summary>
        internal GetSmartClientVersionCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class GetConfigurationCompletedEventArgs : CompletedEventArgs<ConfigurationInfo> {
        /// <summary>
        /// Result is the whole ConfigurationInfo tree; RecorderCollection walks its Recorders array
        /// and wraps each RecorderInfo in a Recorder that can be looked up by both id and name.
        /// </summary>
        internal GetConfigurationCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class GetVmoServicesListCompletedEventArgs : CompletedEventArgs<DictionaryEntry[]> {
        /// <summary>
        /// DictionaryEntry here is this namespace's empty class, not
        /// System.Collections.DictionaryEntry, because only System is imported; its entries carry
        /// no key or value.
        /// </summary>
        internal GetVmoServicesListCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class GetViewGroupsCompletedEventArgs : CompletedEventArgs<ViewGroupInfo[]> {
        /// <summary>
        /// Result is an array of ViewGroupInfo, which declares no fields here.
        /// </summary>
        internal GetViewGroupsCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class GetViewGroupDataCompletedEventArgs : CompletedEventArgs<ViewGroup> {
        /// <summary>
        /// Result is a single ViewGroup, which also declares no fields here.
        /// </summary>
        internal GetViewGroupDataCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SetViewGroupDataCompletedEventArgs : CompletedEventArgs<SetViewGroupDataResultType> {
        /// <summary>
        /// Result casts r[0] to SetViewGroupDataResultType.
        /// </summary>
        internal SetViewGroupDataCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class GetCustomSettingDataGlobalCompletedEventArgs : CompletedEventArgs<CustomSetting> {
        /// <summary>
        /// Result is a CustomSetting; the global and user variants return the same type.
        /// </summary>
        internal GetCustomSettingDataGlobalCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class GetCustomSettingDataUserCompletedEventArgs : CompletedEventArgs<CustomSetting> {
        /// <summary>
        /// Same CustomSetting result as the global variant.
        /// </summary>
        internal GetCustomSettingDataUserCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SetCustomSettingDataGlobalCompletedEventArgs : CompletedEventArgs<SetCustomSettingResultType> {
        /// <summary>
        /// SetCustomSettingResultType declares UnspecifiedError first, so 0, the default, means
        /// UnspecifiedError and Success is 1; callers should compare Result with Success.
        /// </summary>
        internal SetCustomSettingDataGlobalCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class SetCustomSettingDataUserCompletedEventArgs : CompletedEventArgs<SetCustomSettingResultType> {
        /// <summary>
        /// Same SetCustomSettingResultType result as the global variant.
        /// </summary>
        internal SetCustomSettingDataUserCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class AlertsGetAroundWithSpanCompletedEventArgs : CompletedEventArgs<AlertOccurrence[]> {
        /// <summary>
        /// Each AlertOccurrence pairs an AlertId with its Time, and the array may be empty.
        /// </summary>
        internal AlertsGetAroundWithSpanCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class QueryChangesCompletedEventArgs : CompletedEventArgs<Change[]> {
        /// <summary>
        /// Change declares no fields here, so only the number of entries in Result carries
        /// information.
        /// </summary>
        internal QueryChangesCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }

    /// <remarks/>
    public class QueryRecorderInfoCompletedEventArgs : CompletedEventArgs<RecorderInfo> {
        /// <summary>
        /// Result is one RecorderInfo with its Cameras, Microphones, Speakers and Outputs; a Preset
        /// built from one of its cameras' PtzSettings.Presets turns Number into text, so preset 3
        /// appears as "3" in FullName.
        /// </summary>
        internal QueryRecorderInfoCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { }
    }
}
