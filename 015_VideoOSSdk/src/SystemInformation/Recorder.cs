/*
 * Wraps one recording server for the SDK's system-information model. It is built either from an
 * XML configuration element or from a server-proxy RecorderInfo object, and answers identity
 * questions (name, id, host, port, master flag) from whichever source it was given. Each read of a
 * device-collection property builds a new collection from that same source. Sequence, timeline,
 * PTZ, preset and output commands go through a RecorderCommandService proxy whose URL comes from
 * HostName and Port at construction, and every call passes the session token held by the shared
 * SystemInfo. Most command methods trace failures and return a fallback instead of throwing.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using VideoOS.Sdk.SystemInformation.RecorderServices;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// COM-visible with a fixed class GUID; ClassInterfaceType.None means COM clients reach the
    /// object only through the IRecorder interface, not through a generated class interface.
    /// </summary>
    [Guid("89176C47-1E6D-4cfe-A31A-557772102D5E"),
    ComVisible(true),
    ClassInterface(ClassInterfaceType.None)]
    public class Recorder : ComInterfaces.IRecorder
    {
        /// <summary>
        /// XML source of the recorder's data; each constructor sets only one of _node and
        /// _recorderInfo, and every property tests _node first, so a non-null _node decides which
        /// source is read.
        /// </summary>
        private XmlElement _node = null;
        private SystemInfo _systemInfo = null;
        /// <summary>
        /// Proxy-object source used when the recorder was not built from XML; XmlEncoding reads
        /// only this field.
        /// </summary>
        private VideoOS.Common.Proxy.Server.RecorderInfo _recorderInfo = null;
        private static readonly Guid RecordingWithTriggerSequence = new Guid("0601D294-B7E5-4d93-9614-9658561AD5E4");  // SequenceType.RecordingWithTriggerSequence
        /// <summary>
        /// Command-service proxy created in the constructors. If building its URL failed it stays
        /// null, and each call through it then throws inside that method's try and ends in the
        /// trace-and-fallback path.
        /// </summary>
        private RecorderCommandService _recorderAPI = null;

        private Uri GetRecorderCommandUri()
        {
            return new Uri(string.Format("http://{0}:{1}/recordercommandservice/recordercommandservice.asmx", HostName, Port));
        }

        internal Recorder(SystemInfo systemInfo, XmlElement node)
        {
            // The source fields are assigned before the try because GetRecorderCommandUri reads
            // them through HostName and Port.
            _systemInfo = systemInfo;
            _node = node;
            try
            {
                var recorderUri = GetRecorderCommandUri().ToString();
                _recorderAPI = new RecorderCommandService();
                _recorderAPI.Url = recorderUri;
            }
            catch
            {
                // A failure while deriving the URL, such as a missing or non-numeric port element,
                // leaves the recorder without a command proxy instead of failing construction.
                _recorderAPI = null;
            }
        }
        internal Recorder(SystemInfo systemInfo, VideoOS.Common.Proxy.Server.RecorderInfo recorderInfo)
        {
            // Same order as the XML constructor: set the source first, then derive the URL from
            // it.
            _systemInfo = systemInfo;
            _recorderInfo = recorderInfo;
            try
            {
                var recorderUri = GetRecorderCommandUri().ToString();
                _recorderAPI = new RecorderCommandService();
                _recorderAPI.Url = recorderUri;
            }
            catch
            {
                _recorderAPI = null;
            }
        }
       /// <summary>
        /// A string representing the XML document encoding
        /// </summary>
        public string XmlEncoding
        {
            // Always empty for recorders built from XML, since only the proxy object carries an
            // encoding; a null encoding on that object also yields empty.
            get { if (_recorderInfo == null || _recorderInfo.XmlEncoding == null)
                    return string.Empty;
                return _recorderInfo.XmlEncoding; 
            }
        }

        /// <summary>
        /// The recorder name is a string that identifies the machine in the surveillance architecture.
        /// Names should b unique within the system to make it easier for the Surveillance administrator 
        /// to switch between one surveillance tool and another. 
        /// </summary>
        public string Name
        {
            get
            {
                // GetAttribute returns an empty string, not null, when the name attribute is
                // absent.
                if (_node != null)
                    return _node.GetAttribute("name");
                else
                    return _recorderInfo.Name;
            }
        }

        public string Id
        {
            get
            {
                // XML source: the inner text of the guid child element, returned as stored; when
                // that element is missing the indexer returns null and the property throws.
                if (_node != null)
                    return 	_node["guid"].InnerText;
                else
                    return _recorderInfo.RecorderId.ToString();
            }
        }

        /// <summary>
        /// Recorders built from RecorderInfo always count as master. For XML the master attribute
        /// must equal "yes" exactly; an absent attribute reads as empty and gives false.
        /// </summary>
        public bool IsMaster => _node == null || _node.GetAttribute("master") == "yes";

        public string HostName
        {
            get
            {
                // Any exception from a missing hostname element or an unparsable WebServerUri is
                // swallowed and reported as the host "Unknown".
                try
                {
                    if (_node != null)
                        return _node["hostname"].InnerText;
                    else
                    {
                        Uri uri = new Uri(_recorderInfo.WebServerUri);
                        return uri.Host.ToString();
                    }
                }
                catch (Exception)
                {
                    return "Unknown";
                }
            }
        }

        public int Port
        {
            get
            {
                // Unlike HostName there is no catch, so a missing or non-numeric port element or a
                // bad URI propagates; invariant culture keeps parsing independent of the machine's
                // locale.
                if (_node != null)

                    return int.Parse(_node["port"].InnerText, CultureInfo.InvariantCulture);
                else
                {
                    // When the URI has no explicit port, Uri.Port returns the scheme's default,
                    // for example 80 for http.
                    Uri uri = new Uri(_recorderInfo.WebServerUri);
                    return uri.Port;
                }
            }
        }

        public CameraCollection Cameras
        {
            get
            {
                // Each read builds a new collection, so callers iterating cameras should keep the
                // result instead of reading the property again. Only this collection receives the
                // RecorderInfo in proxy mode.
                if(_node != null)
                    return new CameraCollection(_systemInfo, _node);
                else
                    return new CameraCollection(_systemInfo, _recorderInfo);
            }
        }

        public AudioDeviceCollection AudioDevices
        {
            get
            {
                // In proxy mode this collection and the ones below are built from SystemInfo
                // alone, without recorder data.
                if(_node != null)
                    return new AudioDeviceCollection(_systemInfo, _node);
                else
                    return new AudioDeviceCollection(_systemInfo);                    
            }
        }

        public XpeEventCollection Events
        {
            get 
            {
                if(_node != null)
                    return new XpeEventCollection(_systemInfo, _node);
                else
                    return new XpeEventCollection(_systemInfo);
            }
        }

        public OutputDeviceCollection OutputDevices
        {
            get
            {
                if(_node != null)
                    return new OutputDeviceCollection(_systemInfo, _node);
                else
                    return new OutputDeviceCollection(_systemInfo);
            }
        }

        public SpeakerDeviceCollection SpeakerDevices
        {
            get
            {
                if(_node != null)
                    return new SpeakerDeviceCollection(_systemInfo, _node);
                else
                    return new SpeakerDeviceCollection(_systemInfo);
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Delegates to Name, so a recorder built from XML without a name attribute prints as
            // an empty string.
            return Name;
        }

        public MatrixMonitorCollection MatrixMonitors
        {
            get
            {
                if (_node != null)
                    return new MatrixMonitorCollection(_systemInfo, _node);
                else
                    return new MatrixMonitorCollection(_systemInfo);
            }
        }

        #region Sequences

        /// <summary>
        /// Asks the recorder for sequences of the RecordingWithTriggerSequence type around a
        /// moment, bounded on each side by a span in hours and a maximum count. The id and the
        /// spans are converted before the try, so a malformed device id or an hour count too large
        /// for TimeSpan throws to the caller; service failures are traced and give null.
        /// </summary>
        internal SequenceCollection GetSequenceAtTime(string deviceId, DateTime time, int hoursBefore, int maxCountBefore, int hoursAfter, int maxCountAfter)
        {
            Guid deviceGuid = new Guid(deviceId);

            TimeSpan spanBefore = new TimeSpan(hoursBefore, 0, 0);
            VideoOS.Sdk.SystemInformation.RecorderServices.TimeDuration durationBefore = new VideoOS.Sdk.SystemInformation.RecorderServices.TimeDuration();
            // TimeSpan ticks are 100 ns, so dividing by ten gives microseconds: 2 hours is
            // 72,000,000,000 ticks and is sent as 7,200,000,000 µs.
            durationBefore.MicroSeconds = spanBefore.Ticks/10;

            TimeSpan spanAfter = new TimeSpan(hoursAfter, 0, 0);
            VideoOS.Sdk.SystemInformation.RecorderServices.TimeDuration durationAfter = new VideoOS.Sdk.SystemInformation.RecorderServices.TimeDuration();
            durationAfter.MicroSeconds = spanAfter.Ticks / 10;

            try
            {
                SequenceCollection allSequences = new SequenceCollection();

                // The service reply is handed to CreateSequenceCollection on a new collection, and
                // that collection is returned.
                allSequences.CreateSequenceCollection(_recorderAPI.SequencesGetAroundWithSpan(_systemInfo.Token, deviceGuid, RecordingWithTriggerSequence, time, durationBefore, maxCountBefore, durationAfter, maxCountAfter));
                return allSequences;
            }
            catch (Exception ex)
            {
                // Writes exception type, message and stack trace to the Trace listeners, then
                // falls through to the null return.
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
            return null;
        }

        #endregion

        #region TimeLineInformation

        /// <summary>
        /// Requests timeline records of the given type ids for one device from beginTime, passing
        /// interval (in seconds) and maxCount to the service. As in GetSequenceAtTime, the id and
        /// span are converted outside the try, and service failures return null.
        /// </summary>
        internal TimeLineInformationCollection GetTimeLineInformation(string deviceId, Guid[] types, DateTime beginTime, int interval, int maxCount)
        {
            Guid deviceGuid = new Guid(deviceId);

            TimeSpan span = new TimeSpan(0, 0, interval);
            VideoOS.Sdk.SystemInformation.RecorderServices.TimeDuration intervalDuration = new VideoOS.Sdk.SystemInformation.RecorderServices.TimeDuration();
            // An interval of 5 seconds is 50,000,000 ticks, sent as 5,000,000 µs.
            intervalDuration.MicroSeconds = span.Ticks/10;

            try
            {
                TimeLineInformationCollection timeLineList = new TimeLineInformationCollection();

                timeLineList.CreateTimeLineInformationCollection(_recorderAPI.TimeLineInformationGet(_systemInfo.Token, deviceGuid, types, beginTime, intervalDuration, maxCount));
                return timeLineList;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
            return null;            
        }
        #endregion

        #region PTZ

        #region PTZ Preset
        /// <summary>
        /// Moves the camera to a named preset; unlike most methods the device id is parsed inside
        /// the try, so a malformed id is only traced.
        /// </summary>
        internal void MoveToPreset(string deviceId, string presetName)
        {
            try
            {
                var deviceGuid = new Guid(deviceId);
                _recorderAPI.PresetMoveTo(_systemInfo.Token, deviceGuid, presetName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
        #endregion

        #region PTZArgs conversion methods
        /// <summary>
        /// Copies the SDK PTZArgs into the generated service type list by list (movement, speed,
        /// automatic), keeping every name/value pair in its original order. An empty list becomes
        /// an empty array rather than null.
        /// </summary>
        internal VideoOS.Sdk.SystemInformation.RecorderServices.PTZArgs ConvertPTZArgsToService(PTZArgs ptzArgs)
        {
            VideoOS.Sdk.SystemInformation.RecorderServices.PTZArgs rv = new VideoOS.Sdk.SystemInformation.RecorderServices.PTZArgs();
            
            ArrayList movementList = new ArrayList();
            // foreach over a null list throws, so all three lists on ptzArgs must be non-null
            // before calling.
            foreach (PTZPairDouble movement in ptzArgs.movement)
            {
                VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairDouble move = new VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairDouble();
                move.name = movement.Name;
                move.value = movement.Value;
                movementList.Add(move);
            }
            // The ArrayList.ToArray(Type) overload builds an array of the service element type,
            // which is what makes this cast succeed.
            rv.movement = (VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairDouble[])movementList.ToArray(typeof(VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairDouble));

            ArrayList speedList = new ArrayList();
            foreach (PTZPairDouble speed in ptzArgs.speed)
            {
                VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairDouble s = new VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairDouble();
                s.name = speed.Name;
                s.value = speed.Value;
                speedList.Add(s);
            }
            rv.speed = (VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairDouble[])speedList.ToArray(typeof(VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairDouble));

            ArrayList automaticList = new ArrayList();
            foreach (PTZPairBoolean automatic in ptzArgs.automatic)
            {
                VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairBoolean a = new VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairBoolean();
                a.name = automatic.Name;
                a.value = automatic.Value;
                automaticList.Add(a);
            }
            rv.automatic = (VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairBoolean[])automaticList.ToArray(typeof(VideoOS.Sdk.SystemInformation.RecorderServices.PTZPairBoolean));

            return rv;
        }

        /// <summary>
        /// Reverse of ConvertPTZArgsToService: each array in the service reply is copied pair by
        /// pair into a new PTZArgs.
        /// </summary>
        internal PTZArgs ConvertPTZArgsFromService(VideoOS.Sdk.SystemInformation.RecorderServices.PTZArgs ptzArgs)
        {
            PTZArgs rv = new PTZArgs();
            // A null array in the reply is skipped, leaving that list as the PTZArgs constructor
            // created it.
            if (ptzArgs.movement != null)
            {
                foreach (var movement in ptzArgs.movement)
                {
                    var move = new PTZPairDouble();
                    move.Name = movement.name;
                    move.Value = movement.value;
                    rv.movement.Add(move);
                }
            }

            if (ptzArgs.speed != null)
            {
                foreach (var speed in ptzArgs.speed)
                {
                    var s = new PTZPairDouble();
                    s.Name = speed.name;
                    s.Value = speed.value;
                    rv.speed.Add(s);
                }
            }

            if (ptzArgs.automatic != null)
            {
                foreach (var automatic in ptzArgs.automatic)
                {
                    var a = new PTZPairBoolean();
                    a.Name = automatic.name;
                    a.Value = automatic.value;
                    rv.automatic.Add(a);
                }
            }
            return rv;
        }
        #endregion

        #region PTZ Movement
        /// <summary>
        /// Moves a camera one fixed step. Home is handled alone through PTZMoveHome and returns
        /// early; every other value becomes a relative move. Signs follow one convention: Up is
        /// negative tilt, Down positive tilt, Right positive pan, Left negative pan, ZoomIn and
        /// IrisUp positive. Diagonals set both axes, so UpRight sends Tilt -1 and Pan 1, each at
        /// speed 1.
        /// </summary>
        internal void CameraPtzMoveAction(Camera device, PtzMoveRelativeTypes ptzMoveType)
        {
            // Parsed outside any try, so a malformed camera id throws to the caller.
            var deviceGuid = new Guid(device.Id);

            if (ptzMoveType == PtzMoveRelativeTypes.Home)
            {
                try
                {
                    _recorderAPI.PTZMoveHome(_systemInfo.Token, deviceGuid);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
                }

                return;
            }

            // other modes: the implementation utilizes the Relative Move method with a fixed step & speed
            var ptzArgs = new PTZArgs();
            // Only the axes named in a case are assigned; every other axis keeps the value the
            // PTZArgs constructor gave it.
            switch (ptzMoveType)
            {
                case PtzMoveRelativeTypes.Up:
                    ptzArgs.Tilt = -1;
                    ptzArgs.TiltSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.UpRight:
                    ptzArgs.Tilt = -1;
                    ptzArgs.TiltSpeed = 1;
                    ptzArgs.Pan = 1;
                    ptzArgs.PanSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.Right:
                    ptzArgs.Pan = 1;
                    ptzArgs.PanSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.DownRight:
                    ptzArgs.Tilt = 1;
                    ptzArgs.TiltSpeed = 1;
                    ptzArgs.Pan = 1;
                    ptzArgs.PanSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.Down:
                    ptzArgs.Tilt = 1;
                    ptzArgs.TiltSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.DownLeft:
                    ptzArgs.Tilt = 1;
                    ptzArgs.TiltSpeed = 1;
                    ptzArgs.Pan = -1;
                    ptzArgs.PanSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.Left:
                    ptzArgs.Pan = -1;
                    ptzArgs.PanSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.UpLeft:
                    ptzArgs.Tilt = -1;
                    ptzArgs.TiltSpeed = 1;
                    ptzArgs.Pan = -1;
                    ptzArgs.PanSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.ZoomIn:
                    ptzArgs.Zoom = 1;
                    ptzArgs.ZoomSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.ZoomOut:
                    ptzArgs.Zoom = -1;
                    ptzArgs.ZoomSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.IrisUp:
                    ptzArgs.Iris = 1;
                    ptzArgs.IrisSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.IrisDown:
                    ptzArgs.Iris = -1;
                    ptzArgs.IrisSpeed = 1;
                    break;
                case PtzMoveRelativeTypes.IrisReset:
                    // IrisReset is expressed as an iris value of 0 inside a relative move, not as
                    // a separate service call.
                    ptzArgs.Iris = 0;
                    ptzArgs.IrisSpeed = 1;
                    break;
                // Values with no case are still sent as a relative move, carrying an untouched
                // PTZArgs.
                default:
                    break;
            }

            // Conversion runs outside the try, so an exception while building the service
            // arguments reaches the caller.
            var convertedPtzArgs = ConvertPTZArgsToService(ptzArgs);
            try
            {
                _recorderAPI.PTZMoveRelative(_systemInfo.Token, deviceGuid, convertedPtzArgs);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Same mapping as the fixed-step overload, but step sets the distance and speed the rate,
        /// with step negated for Up, Left, ZoomOut and IrisDown. For example, Up with step 0.5 and
        /// speed 0.2 sends Tilt -0.5 and TiltSpeed 0.2; DownLeft with the same values sends Tilt
        /// 0.5 and Pan -0.5. A negative step reverses the direction.
        /// </summary>
        internal void CameraPtzMoveAction(Camera device, PtzMoveRelativeTypes ptzMoveType, double speed, double step)
        {
            var deviceGuid = new Guid(device.Id);

            if (ptzMoveType == PtzMoveRelativeTypes.Home)
            {
                try
                {
                    _recorderAPI.PTZMoveHome(_systemInfo.Token, deviceGuid);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
                }

                return;
            }

            // other modes: the implementation utilizes the Relative Move method
            var ptzArgs = new PTZArgs();
            switch (ptzMoveType)
            {
                case PtzMoveRelativeTypes.Up:
                    ptzArgs.Tilt = -step;
                    ptzArgs.TiltSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.UpRight:
                    ptzArgs.Tilt = -step;
                    ptzArgs.TiltSpeed = speed;
                    ptzArgs.Pan = step;
                    ptzArgs.PanSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.Right:
                    ptzArgs.Pan = step;
                    ptzArgs.PanSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.DownRight:
                    ptzArgs.Tilt = step;
                    ptzArgs.TiltSpeed = speed;
                    ptzArgs.Pan = step;
                    ptzArgs.PanSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.Down:
                    ptzArgs.Tilt = step;
                    ptzArgs.TiltSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.DownLeft:
                    ptzArgs.Tilt = step;
                    ptzArgs.TiltSpeed = speed;
                    ptzArgs.Pan = -step;
                    ptzArgs.PanSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.Left:
                    ptzArgs.Pan = -step;
                    ptzArgs.PanSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.UpLeft:
                    ptzArgs.Tilt = -step;
                    ptzArgs.TiltSpeed = speed;
                    ptzArgs.Pan = -step;
                    ptzArgs.PanSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.ZoomIn:
                    ptzArgs.Zoom = step;
                    ptzArgs.ZoomSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.ZoomOut:
                    ptzArgs.Zoom = -step;
                    ptzArgs.ZoomSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.IrisUp:
                    ptzArgs.Iris = step;
                    ptzArgs.IrisSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.IrisDown:
                    ptzArgs.Iris = -step;
                    ptzArgs.IrisSpeed = speed;
                    break;
                case PtzMoveRelativeTypes.IrisReset:
                    // IrisReset ignores step and always sends iris 0 at the given speed.
                    ptzArgs.Iris = 0;
                    ptzArgs.IrisSpeed = speed;
                    break;
                default:
                    break;
            }

            var convertedPtzArgs = ConvertPTZArgsToService(ptzArgs);
            try
            {
                _recorderAPI.PTZMoveRelative(_systemInfo.Token, deviceGuid, convertedPtzArgs);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Moves to an absolute pan, tilt and zoom with each axis speed fixed at 1; the values pass
        /// through unchanged, so their valid range is whatever the device accepts.
        /// </summary>
        internal void CameraPtzMoveActionAbsolute(Camera Camera, double pan, double tilt, double zoom)
        {
            var ptzArgs = new PTZArgs();
            ptzArgs.Pan = pan;
            ptzArgs.PanSpeed = 1;
            ptzArgs.Tilt = tilt;
            ptzArgs.TiltSpeed = 1;
            ptzArgs.Zoom = zoom;
            ptzArgs.ZoomSpeed = 1;
            Guid deviceGuid = new Guid(Camera.Id);
            var convertedPTZArgs = ConvertPTZArgsToService(ptzArgs);
            try
            {
                _recorderAPI.PTZMoveAbsolute(_systemInfo.Token, deviceGuid, convertedPTZArgs);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Absolute move with caller-built arguments, including any speeds and automatic flags the
        /// caller set in ptzArgs.
        /// </summary>
        internal void CameraPtzMoveActionAbsolute(Camera camera, PTZArgs ptzArgs)
        {
            var deviceGuid = new Guid(camera.Id);
            var convertedPTZArgs = ConvertPTZArgsToService(ptzArgs);
            try
            {
                _recorderAPI.PTZMoveAbsolute(_systemInfo.Token, deviceGuid, convertedPTZArgs);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the current absolute position and converts it to the SDK type; returns null when
        /// the call fails, so callers must check before reading axes.
        /// </summary>
        internal PTZArgs PtzGetAbsolutePosition(Camera Camera)
        {
            Guid deviceGuid = new Guid(Camera.Id);
            try
            {
                VideoOS.Sdk.SystemInformation.RecorderServices.PTZArgs webServicePTZArgs = _recorderAPI.PTZGetAbsolutePosition(_systemInfo.Token, deviceGuid);
                return ConvertPTZArgsFromService(webServicePTZArgs);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
            return null;
        }
        /// <summary>
        /// Same service call that CameraPtzMoveAction makes for Home, offered without a direction
        /// argument.
        /// </summary>
        internal void PtzMoveHome(Camera camera)
        {
            Guid deviceGuid = new Guid(camera.Id);
            try
            {
                _recorderAPI.PTZMoveHome(_systemInfo.Token, deviceGuid);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Starts a move with the given arguments; CameraPtzMoveStop is the matching call that
        /// issues PTZMoveStop for the same camera.
        /// </summary>
        internal void CameraPtzMoveStart(Camera camera, PTZArgs ptzArgs)
        {
            Guid deviceGuid = new Guid(camera.Id);
            var convertedPTZArgs = ConvertPTZArgsToService(ptzArgs);
            try
            {
                _recorderAPI.PTZMoveStart(_systemInfo.Token, deviceGuid, convertedPTZArgs);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Switches auxiliary output auxNumber on by sending a driver command built from the
        /// number, so auxNumber 2 gives PTZ_AUX_2_ON.
        /// </summary>
        internal void CameraPtzAuxOn(Camera camera, int auxNumber)
        {
            Guid deviceGuid = new Guid(camera.Id);
            try
            {
                _recorderAPI.SendDriverCommandAsync(_systemInfo.Token, deviceGuid, "PTZ_AUX_" + auxNumber + "_ON");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Counterpart of CameraPtzAuxOn; auxNumber 2 sends PTZ_AUX_2_OFF.
        /// </summary>
        internal void CameraPtzAuxOff(Camera camera, int auxNumber)
        {
            Guid deviceGuid = new Guid(camera.Id);
            try
            {
                _recorderAPI.SendDriverCommandAsync(_systemInfo.Token, deviceGuid, "PTZ_AUX_" + auxNumber + "_OFF"); ;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Ends PTZ motion on the camera, for example after CameraPtzMoveStart.
        /// </summary>
        internal void CameraPtzMoveStop(Camera camera)
        {
            Guid deviceGuid = new Guid(camera.Id);
            try
            {
                _recorderAPI.PTZMoveStop(_systemInfo.Token, deviceGuid);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }                        

        #endregion

        #endregion

        #region Output

        /// <summary>
        /// Activates the output device; as elsewhere, a malformed id throws before the try while
        /// service errors are only traced.
        /// </summary>
        internal void OutputActivate(string deviceId)
        {
            Guid deviceGuid = new Guid(deviceId);
            try
            {
                _recorderAPI.OutputActivate(_systemInfo.Token, deviceGuid);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }  
        /// <summary>
        /// Counterpart of OutputActivate, calling OutputDeactivate with the same token and parsed
        /// id.
        /// </summary>
        internal void OutputDeactive(string deviceId)
        {
            Guid deviceGuid = new Guid(deviceId);
            try
            {
                _recorderAPI.OutputDeactivate(_systemInfo.Token, deviceGuid);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }  
        /// <summary>
        /// Returns IOState.Unknown when the call fails, so a caller cannot tell a failed query from
        /// a device that reports an unknown state.
        /// </summary>
        internal VideoOS.Sdk.SystemInformation.RecorderServices.IOState OutputGetState(string deviceId)
        {
            Guid deviceGuid = new Guid(deviceId);
            try
            {
                return _recorderAPI.OutputGetState(_systemInfo.Token, deviceGuid);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
            return VideoOS.Sdk.SystemInformation.RecorderServices.IOState.Unknown;
        } 
        /// <summary>
        /// Triggers the output for duration milliseconds. There is no try here, so unlike the other
        /// output methods, service errors and a null proxy propagate to the caller.
        /// </summary>
        internal void OuputTrigger(string deviceId, int duration)
        {
            Guid deviceGuid = new Guid(deviceId);

            // The five-argument TimeSpan takes days, hours, minutes, seconds and milliseconds; 500
            // ms is 5,000,000 ticks and is sent as 500,000 µs.
            TimeSpan span = new TimeSpan(0,0,0,0,duration);
            VideoOS.Sdk.SystemInformation.RecorderServices.TimeDuration dur = new VideoOS.Sdk.SystemInformation.RecorderServices.TimeDuration();
            dur.MicroSeconds = span.Ticks/10;

            _recorderAPI.OutputTrigger(_systemInfo.Token, deviceGuid, dur);
        }  
        #endregion

    }
}
