using System;
using System.IO;
using System.Text;
using System.Diagnostics;

using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
	/// <summary>
	/// Class for managing XProtect events.
	/// Internally the class contains information about the XProtect event.
	/// The class contains properties
	/// for accessing information about each event.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true),
    Guid("2C4F75E0-068C-4f2a-8F1D-7D50A125F16F")]
	public class XpeEvent : ComInterfaces.IXpeEvent
	{
		/// <summary>
		/// Holds the event element from the enterprise system XML; null when the event was built
		/// from an EventTypeInfo, and every property below picks its source by testing this field
		/// first.
		/// </summary>
		private XmlElement _node;
		private SystemInfo _systemInfo;
        private EventTypeInfo _eventTypeInfo;
        private AlertCollection _alerts;

        /// <summary>
        /// The node constructor is used for events read from the enterprise XML, so _eventTypeInfo
        /// stays null and must not be read on this path.
        /// </summary>
        internal XpeEvent(SystemInfo systemInfo, XmlElement node)
        {
            _systemInfo = systemInfo;
            _node = node;
            _eventTypeInfo = null;
        }

        /// <summary>
        /// The EventTypeInfo constructor has no XML node, so the Camera and Recorder properties
        /// return null and IsCameraEvent returns false.
        /// </summary>
        internal XpeEvent(SystemInfo systemInfo, EventTypeInfo eventTypeInfo)
        {
            _systemInfo = systemInfo;
            _node = null;
            _eventTypeInfo = eventTypeInfo;
        }
		/// <summary>
		/// Unique identifier (can be used with ServerService triggers, etc.).
		/// </summary>
		public string Id
		{
			get
			{
                if (_node != null)
                    return _node.GetAttribute("guid");
                // Throws NullReferenceException if both _node and _eventTypeInfo are null, because
                // nothing guards this path.
                return _eventTypeInfo.EventTypeId.ToString();
			}
		}
		/// <summary>
		/// Cameraname or Recorder followed by a dot and the Event (can be used with AlertAcquisition, etc.).
		/// </summary>
		public string FullName
		{
			get
			{
                if (_node != null)
                {
                    // A camera event gets the camera's full name as prefix; any other node event
                    // gets the recorder name, e.g. a recorder event named Motion under recorder R1
                    // reads "R1.Motion".
                    if (this.IsCameraEvent)
                        return Camera.FullName + "." + Name;
                    return Recorder.Name + "." + Name;
                }
                return Name;
			}
		}
		/// <summary>
		/// Simple user friendly text for the event.
		/// </summary>
		public string Name
		{
			get
			{
                if (_node != null)
                    return _node.InnerText;
                return _eventTypeInfo.Name;
			}
		}
		/// <summary>
		/// "manual", "recorder", "camera". This can be used in selectors.
		/// </summary>
		public string EventType
		{
			get
			{
                if (_node != null)
                    return _node.GetAttribute("type");
                // Events without a node always report "Manual" with a capital M, while node events
                // return the raw "type" attribute, so callers comparing strings must match case.
                return "Manual";
			}
		}
		/// <summary>
		/// Returns true if the Event is tied to a specific Camera.
		/// </summary>
		public bool IsCameraEvent
		{
			get
			{
                if (_node != null)
                {
                    // The event element sits two levels below its owner; when that owner is
                    // "engine" the event belongs to the recorder, and anything else counts as a
                    // camera event.
                    XmlElement node = _node.ParentNode.ParentNode as XmlElement;
                    if (node != null && node.Name != "engine")
    					return true;
				    return false;
                }
                return false;
			}
		}
        /// <summary>
        /// Returns a reference to the camera for a camera event. If it's not a camera event it returns null.
        /// </summary>
        public Camera Camera
		{
			get
			{
                if (_node != null)
                {
				    XmlElement node = _node.ParentNode.ParentNode as XmlElement;
                    // This is stricter than IsCameraEvent: the owner must be named "camera", so
                    // for any other non-engine owner IsCameraEvent is true while Camera returns
                    // null.
                    if (node != null && node.Name == "camera")
    					return new Camera(_systemInfo, node);
                }
				return null;
			}
		}
        /// <summary>
        /// Returns a reference to the camera for a camera event, or the Recorder for events tied to the Recorder.
        /// </summary>
        public Recorder Recorder
		{
			get
			{
                if (_node != null)
                {
                    XmlElement node = _node.ParentNode.ParentNode as XmlElement;
                    // For a camera event the recorder lies four levels above the event element,
                    // while for an engine event the two-level owner is used directly.
                    if (node != null && node.Name != "engine")
                        node = _node.ParentNode.ParentNode.ParentNode.ParentNode as XmlElement;
					return new Recorder(_systemInfo, node);
                }
				return null;
			}
		}
		/// <summary>
		/// Triggers the event.
		/// </summary>
		public void Trigger()
		{
			try
			{
				// Id must parse as a Guid; otherwise the constructor throws, and the exception is
				// traced and passed on to the caller.
				_systemInfo.LoginServer.ServerService.EventTrigger(_systemInfo.Token, new Guid(Id));
			}
			catch (Exception ex) 
			{ 
				Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace); 
				throw;
			} 
		}

        /// <summary>
        /// Trigger with 'PSIAttach' metadata to trigger event. This will trigger e.g. the Watermark functionality on the specified camera.
        /// Note: this is only available in the corporate product.
        /// </summary>
        /// <param name="camera">the camera to watermark</param>
        public void Trigger(Camera camera)
        {
            // Goes through the array overload, so it throws NotSupportedException on a
            // non-corporate server and produces an empty group list.
            Trigger(new string[] { camera.Id }, null);
        }

        /// <summary>
        /// Trigger with 'PSIAttach' metadata to trigger event. This will trigger e.g. the Watermark functionality on the specified camera.
        /// Note: this is only available in the corporate product.
        /// </summary>
        /// <param name="deviceGroupInfo">the device group used for the metadata</param>
        public void Trigger(GroupInfo deviceGroupInfo)
        {
            // The group Guid is sent in its default string form and the device list is left empty.
            Trigger(null, new string[] { deviceGroupInfo.GroupId.ToString() });
        }

        /// <summary>
        /// Trigger with 'PSIAttach' metadata to trigger event. This will trigger e.g. the Watermark functionality on the specified camera.
        /// Note: this is only available in the corporate product.
        /// </summary>
        /// <param name="device">device ID (camera recorder or device group) to put in device list</param>
        /// <param name="deviceGroup">the device group to put in the device group list.</param>
        public void Trigger(string device, string deviceGroup)
        {
            // Null arguments are not filtered, so a null device becomes an empty deviceId element
            // instead of an empty list.
            Trigger(new string[] { device }, new string[] { deviceGroup });
        }

		/// <summary>
		/// Triggers the event with meta data information that defines a target device and/or group.
		/// </summary>
		/// <param name="devices">A list of deviceIds for the targetList, null to generate an empty list</param>
		/// <param name="deviceGroups">A list of deviceGroups for the targetList, null to generate an empty target list</param>
		public void Trigger(string[] devices, string[] deviceGroups)
		{
            // Only this check runs outside the try block, so NotSupportedException reaches the
            // caller untraced while every later failure is traced and then passed on.
            if (_systemInfo.LoginServer.ServerType != ServerTypes.CORPORATE)
                throw new NotSupportedException();
            
            try
			{
                MemoryStream ms = new MemoryStream();
                XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, UnicodeEncoding.UTF8);
                xmlTextWriter.WriteStartDocument(true);

                // The wrapper element lets InnerXml below return just the targetDevices fragment
                // without a root, which is what is sent as the metadata value.
                xmlTextWriter.WriteStartElement("rootUnused");
                xmlTextWriter.WriteStartElement("targetDevices");
                xmlTextWriter.WriteStartElement("deviceIds");
                if (devices != null)
                    foreach (string deviceId in devices)
                        xmlTextWriter.WriteElementString("deviceId", deviceId);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteStartElement("deviceGroupIds");
                if (deviceGroups != null)
                    foreach (string groupId in deviceGroups)
                        xmlTextWriter.WriteElementString("deviceGroupId", groupId);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();

                xmlTextWriter.WriteEndDocument();
                xmlTextWriter.Flush();
                // The stream is rewound so that XmlDocument.Load reads from the start of what was
                // just written.
                ms.Position = 0;

				XmlDocument doc = new XmlDocument();
				doc.Load(ms);
                KeyValue[] metadata = new KeyValue[1];
                metadata[0] = new KeyValue();
                metadata[0].Key = "TargetDevices";
                // The value is the targetDevices element as text, for example
                // <targetDevices><deviceIds><deviceId>x</deviceId></deviceIds><deviceGroupIds
                // /></targetDevices>.
                metadata[0].Value = doc.DocumentElement.InnerXml;
                _systemInfo.LoginServer.ServerService.EventTriggerWithMetadata(_systemInfo.Token, new Guid(Id), metadata);
			}
			catch (Exception ex) 
			{ 
				Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace); 
				throw;
			} 
		}

        /// <summary>
        /// Triggers an event with meta data information that defines a target device and/or group.
        /// </summary>
        /// <param name="systemInfo">SystemInfo object</param>
        /// <param name="eventId">Id of the event to trigger</param>
        /// <param name="devices">A list of deviceIds for the targetList, null to generate an empty list</param>
		/// <param name="deviceGroups">A list of deviceGroups for the targetList, null to generate an empty target list</param>
		public static void TriggerWithMetaData(SystemInfo systemInfo, Guid eventId, string[] devices, string[] deviceGroups)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, UnicodeEncoding.UTF8);
                xmlTextWriter.WriteStartDocument(true);

                xmlTextWriter.WriteStartElement("rootUnused");
                xmlTextWriter.WriteStartElement("targetDevices");
                xmlTextWriter.WriteStartElement("deviceIds");
                if (devices != null)
                    foreach (string deviceId in devices)
                        xmlTextWriter.WriteElementString("deviceId", deviceId);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteStartElement("deviceGroupIds");
                if (deviceGroups != null)
                    foreach (string groupId in deviceGroups)
                        xmlTextWriter.WriteElementString("deviceGroupId", groupId);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();

                xmlTextWriter.WriteEndDocument();
                xmlTextWriter.Flush();
                ms.Position = 0;

                XmlDocument doc = new XmlDocument();
                doc.Load(ms);
                KeyValue[] metadata = new KeyValue[1];
                metadata[0] = new KeyValue();
                metadata[0].Key = "TargetDevices";
                metadata[0].Value = doc.DocumentElement.InnerXml;
                systemInfo.LoginServer.ServerService.EventTriggerWithMetadata(systemInfo.Token, eventId, metadata);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
                throw;
            } 
        }

        /// <summary>
        /// Get logical alerts around the event for an absolute time.
        /// This function returns all alerts from before the absolute time
        /// up until current time (this might change in the future).
        /// </summary>
        /// <param name="Time">time around which to do the requested lookups</param>
        /// <param name="hoursBefore">hours to maximum go back from absolute time</param>
        /// <param name="maxCountBefore">maximum alerts to get from hoursBefore point</param>
        /// <param name="hoursAfter">hours to maximum go forward from absolute time</param>
        /// <param name="maxCountAfter">maximum alerts to get from hoursAfter point</param>
        /// <returns>a collection of alerts</returns>
        public AlertCollection GetAlertsAtTime(DateTime Time, int hoursBefore, int maxCountBefore, int hoursAfter, int maxCountAfter)
        {
            Guid[] alertTypes = new Guid[] { new Guid(Id) };
            TimeSpan fromDay = new TimeSpan(hoursBefore, 0, 0);
            TimeDuration before = new TimeDuration();
            // TimeSpan ticks are 100 ns units, so dividing by 10 gives microseconds; for example 2
            // hours is 72,000,000,000 ticks, which becomes 7,200,000,000 µs.
            before.MicroSeconds = fromDay.Ticks / 10;

            TimeSpan toDay = new TimeSpan(hoursAfter, 0, 0);
            TimeDuration after = new TimeDuration();
            after.MicroSeconds = toDay.Ticks / 10;

            try
            {
                // The new collection replaces the one cached from any earlier call, even when the
                // server request then fails.
                _alerts = new AlertCollection();
                _alerts.CreateAlertCollection(_systemInfo.LoginServer.ServerService.AlertsGetAroundWithSpan(_systemInfo.Token, alertTypes, Time, before, maxCountBefore, after, maxCountAfter));
                return _alerts;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
            // Returns null instead of an empty collection when the request fails, so callers must
            // check for null.
            return null;
        }

        /// <summary>
        /// Get logical alerts around the event for current time.
        /// This function returns all alerts from before the date literal
        /// up until current time (this might change in the future).
        /// </summary>
        /// <param name="hoursBefore">hours to maximum go back from absolute time</param>
        /// <param name="maxCountBefore">maximum alerts to get from hoursBefore point</param>
        /// <returns>a collection of alerts</returns>
        public AlertCollection GetAlertsNow(int hoursBefore, int maxCountBefore)
        {
            DateTime Time = DateTime.Now;            
            // With zero hours and a zero count after the current time, only alerts before now are
            // requested.
            return GetAlertsAtTime(Time, hoursBefore, maxCountBefore, 0, 0);
        }
	}
}
