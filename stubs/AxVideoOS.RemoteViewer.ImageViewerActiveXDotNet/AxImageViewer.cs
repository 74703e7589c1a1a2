// Stand-in for the Windows Forms wrapper (AxImp output) of the VMS image viewer ActiveX control.
// The real control streams a camera from its recording server and paints the frames. This one
// keeps the viewer's state (connection, shown time, live or not, event switches), answers the
// calls the SDK makes and raises the control's events the way the control does: later, on the
// thread that owns the window it is shown in (on its own event thread while there is none), one
// event per request, and only while that event is switched on; live images raise none of them.
// Its displayed image is a blank grey frame of the control's size. The device and its recorded
// sequences come from the recording server the configuration XML names (the VMS stand-in), over
// its SOAP services, with the user's token.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet
{
    public class _DImageViewerEvents_onAlarmsReceivedEvent
    {
        public string bstrAlarms;

        public _DImageViewerEvents_onAlarmsReceivedEvent(string bstrAlarms)
        {
            this.bstrAlarms = bstrAlarms;
        }
    }

    public class _DImageViewerEvents_onConnectResponseReceivedEvent
    {
        public short bConnectionGranted;

        public _DImageViewerEvents_onConnectResponseReceivedEvent(short bConnectionGranted)
        {
            this.bConnectionGranted = bConnectionGranted;
        }
    }

    public class _DImageViewerEvents_onImageReceivedEvent
    {
        /// <summary>Time of the image: milliseconds since 1970-01-01 UTC, as text.</summary>
        public string bstrImageMilliseconds;

        public _DImageViewerEvents_onImageReceivedEvent(string bstrImageMilliseconds)
        {
            this.bstrImageMilliseconds = bstrImageMilliseconds;
        }
    }

    public class _DImageViewerEvents_onAviInfoReceivedEvent
    {
    }

    public delegate void _DImageViewerEvents_onAlarmsReceivedEventHandler(object sender, _DImageViewerEvents_onAlarmsReceivedEvent e);

    public delegate void _DImageViewerEvents_onConnectResponseReceivedEventHandler(object sender, _DImageViewerEvents_onConnectResponseReceivedEvent e);

    public delegate void _DImageViewerEvents_onImageReceivedEventHandler(object sender, _DImageViewerEvents_onImageReceivedEvent e);

    public class AxImageViewer : AxHost
    {
        /// <summary>One frame at 25 frames per second, the step of Next and Previous.</summary>
        private const double FrameMilliseconds = 40;

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>The span asked for on each side of a time for its sequences: a century, so
        /// only the counts limit the answer.</summary>
        private static readonly long SequenceSpanMicroseconds = TimeSpan.FromDays(36525).Ticks / 10;

        private const string ServerNs = "http://videoos.net/2/XProtectCSServerCommand";
        private const string RecorderNs = "http://videoos.net/2/XProtectCSRecorderCommand";

        private readonly BlockingCollection<Action> _events = new BlockingCollection<Action>();
        private bool _connected;
        private bool _imageShown;
        private double _time;
        private short _imageReceivedEvents;
        private short _connectResponseEvents;
        private short _alarmsReceivedEvents;
        private string _server;
        private string _credentials;
        private string _token;
        private string _deviceId;

        public event _DImageViewerEvents_onAlarmsReceivedEventHandler onAlarmsReceived;
        public event _DImageViewerEvents_onConnectResponseReceivedEventHandler onConnectResponseReceived;
        public event _DImageViewerEvents_onImageReceivedEventHandler onImageReceived;
        public event EventHandler onConnectionLost;
        public event EventHandler onClick;
        public event EventHandler onDoubleClick;
        public event EventHandler onMouseLeave;
        public event EventHandler onMouseHover;

        public AxImageViewer()
            : base("5c3d4cf4-29a2-4b7e-9f3c-0d6f1e8b2a71")
        {
            Thread eventThread = new Thread(RaiseEvents);
            eventThread.IsBackground = true;
            eventThread.Start();
        }

        /// <summary>
        /// Raises the queued events in order, each a moment after it was caused, as the control's
        /// answers arrive after their request, on the thread of the nearest window up its parents
        /// as COM does, once there is one. An exception from a handler goes back to the control
        /// and is dropped, as COM does with event sinks.
        /// </summary>
        private void RaiseEvents()
        {
            foreach (Action raise in _events.GetConsumingEnumerable())
            {
                Thread.Sleep(20);
                Action guarded = () =>
                {
                    try
                    {
                        raise();
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
                    }
                };
                Control window = this;
                while (window != null && !window.IsHandleCreated)
                    window = window.Parent;
                if (window != null)
                    window.BeginInvoke(guarded);
                else
                    guarded();
            }
        }

        public void Init()
        {
            _connected = false;
            _imageShown = false;
            _imageReceivedEvents = 0;
            _connectResponseEvents = 0;
            _alarmsReceivedEvents = 0;
        }

        /// <summary>
        /// Starts connecting with a device configuration XML: 0 when the XML cannot be read,
        /// otherwise 1, and the connect response follows. The connection is granted when the
        /// recording server at the XML's host and port logs the user in and holds the device.
        /// </summary>
        public int ConnectUsingCameraConfigurationXml(string userName, string password, string configurationXml)
        {
            XmlDocument configuration = new XmlDocument();
            try
            {
                configuration.LoadXml(configurationXml);
            }
            catch (XmlException)
            {
                return 0;
            }
            XmlElement device = configuration.DocumentElement;
            _server = string.Format("http://{0}:{1}/", device["hostname"]?.InnerText, device["port"]?.InnerText);
            _credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
            _deviceId = device["guid"]?.InnerText;
            XmlElement login = Call("serverapi/servercommandservice.asmx", ServerNs, "Login",
                "<instanceId>" + Guid.NewGuid() + "</instanceId><currentToken />");
            _token = login?["Token", ServerNs]?.InnerText;
            _connected = _token != null && SequencesAround(ToMilliseconds(DateTime.UtcNow), 0, 0) != null;
            short granted = (short)(_connected ? 1 : 0);
            if (_connectResponseEvents != 0)
                _events.Add(() => onConnectResponseReceived?.Invoke(this, new _DImageViewerEvents_onConnectResponseReceivedEvent(granted)));
            return 1;
        }

        public void Disconnect()
        {
            _connected = false;
            _imageShown = false;
        }

        /// <summary>Shows the live image; the control reports live images by its own live
        /// event, not by onImageReceived.</summary>
        public void LiveStart()
        {
            if (!_connected)
                return;
            _time = ToMilliseconds(DateTime.UtcNow);
            _imageShown = true;
        }

        public void LiveStop()
        {
        }

        /// <summary>Shows the image at a time given in milliseconds since 1970 UTC.</summary>
        public void GoTo(double time)
        {
            Show(time);
        }

        /// <summary>No recording is known before the shown image, so the image stays.</summary>
        public void Begin()
        {
            Show(_time);
        }

        public void End()
        {
            Show(ToMilliseconds(DateTime.UtcNow));
        }

        public void Next()
        {
            Show(_time + FrameMilliseconds);
        }

        public void Previous()
        {
            Show(_time - FrameMilliseconds);
        }

        public void NextSequence()
        {
            Next();
        }

        public void PreviousSequence()
        {
            Previous();
        }

        /// <summary>
        /// Answers with the device's recorded sequences around a time (milliseconds since 1970
        /// UTC), at most countBefore beginning before it and countAfter from it, in time order, as
        /// alarms whose start, alarm and end times are milliseconds since 1970 UTC. No answer
        /// when there is none.
        /// </summary>
        public void GetAlarmsAround(double time, int countBefore, int countAfter)
        {
            XmlElement sequences = _connected ? SequencesAround(time, countBefore, countAfter) : null;
            if (sequences == null || sequences.ChildNodes.Count == 0 || _alarmsReceivedEvents == 0)
                return;
            StringBuilder alarms = new StringBuilder("<alarms>");
            foreach (XmlElement sequence in sequences.ChildNodes)
                alarms.AppendFormat("<alarm startTime=\"{0}\" alarmTime=\"{1}\" endTime=\"{2}\" />", Milliseconds(sequence, "TimeBegin"),
                    Milliseconds(sequence, "TimeTrigged"), Milliseconds(sequence, "TimeEnd"));
            string text = alarms.Append("</alarms>").ToString();
            _events.Add(() => onAlarmsReceived?.Invoke(this, new _DImageViewerEvents_onAlarmsReceivedEvent(text)));
        }

        /// <summary>
        /// Copies the shown image as 24-bit pixels of the control's size, each row padded to whole
        /// 4-byte words: 0 when no image is shown, otherwise 1.
        /// </summary>
        public short GetCurrentDisplayedImageAsBitmap2(short format, short flags, ref object data, ref long size,
            ref short width, ref short height, ref short bitsPerPixel)
        {
            if (!_imageShown)
                return 0;
            width = (short)Math.Max(Width, 1);
            height = (short)Math.Max(Height, 1);
            bitsPerPixel = 24;
            byte[] pixels = new byte[(width * 3 + 3) / 4 * 4 * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = 128;
            data = pixels;
            size = pixels.Length;
            return 1;
        }

        public void SetXmlEncoding(string encoding)
        {
        }

        public void SetSelectedStatus(short selected)
        {
        }

        public void SetAllowMouseControlledPtzStatus(short allow)
        {
        }

        public void SetShowImageHeaderStatus(short header, short cameraName, short timestamp, short liveIndicator)
        {
        }

        public void SetMaintainImageAspectRatioStatus(short maintain)
        {
        }

        public void SetOnImageReceivedEventStatus(short status)
        {
            _imageReceivedEvents = status;
        }

        public void SetOnConnectResponseReceivedEventStatus(short status)
        {
            _connectResponseEvents = status;
        }

        public void SetOnAlarmsReceivedEventStatus(short status)
        {
            _alarmsReceivedEvents = status;
        }

        public void SetOnLiveImageDisplayedEventStatus(short status)
        {
        }

        public void SetOnConnectionLostEventStatus(short status)
        {
        }

        public void SetOnDoubleClickEventStatus(short status)
        {
        }

        public void SetOnClickEventStatus(short status)
        {
        }

        public void SetOnMouseLeaveEventStatus(short status)
        {
        }

        public void SetOnMouseHoverEventStatus(short status)
        {
        }

        private void Show(double time)
        {
            if (!_connected)
                return;
            _time = time;
            _imageShown = true;
            if (_imageReceivedEvents != 0)
            {
                string milliseconds = time.ToString("R", CultureInfo.InvariantCulture);
                _events.Add(() => onImageReceived?.Invoke(this, new _DImageViewerEvents_onImageReceivedEvent(milliseconds)));
            }
        }

        private static double ToMilliseconds(DateTime utc)
        {
            return (utc - Epoch).TotalMilliseconds;
        }

        private static string Milliseconds(XmlElement sequence, string time)
        {
            DateTime utc = XmlConvert.ToDateTime(sequence[time, RecorderNs].InnerText, XmlDateTimeSerializationMode.Utc);
            return ToMilliseconds(utc).ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>The recording server's SequencesGetAroundWithSpan result for the device, or
        /// null when the server refuses the call (an unknown device or token).</summary>
        private XmlElement SequencesAround(double time, int countBefore, int countAfter)
        {
            string span = "<MicroSeconds>" + SequenceSpanMicroseconds + "</MicroSeconds>";
            return Call("recordercommandservice/recordercommandservice.asmx", RecorderNs, "SequencesGetAroundWithSpan", string.Format(
                "<token>{0}</token><deviceId>{1}</deviceId><centerTime>{2}</centerTime><maxTimeBefore>{3}</maxTimeBefore>"
                + "<maxCountBefore>{4}</maxCountBefore><maxTimeAfter>{3}</maxTimeAfter><maxCountAfter>{5}</maxCountAfter>",
                SecurityElement.Escape(_token), SecurityElement.Escape(_deviceId),
                XmlConvert.ToString(Epoch.AddMilliseconds(time), XmlDateTimeSerializationMode.Utc), span, countBefore, countAfter));
        }

        /// <summary>
        /// One SOAP call to the server with the user's Basic credentials: the operation's result
        /// element, or null when the server refuses the call or cannot be reached.
        /// </summary>
        private XmlElement Call(string service, string ns, string operation, string parameters)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_server + service);
                request.Method = "POST";
                request.ContentType = "text/xml; charset=utf-8";
                request.Headers.Add("SOAPAction", "\"" + ns + "/" + operation + "\"");
                request.Headers.Add("Authorization", "Basic " + _credentials);
                byte[] body = Encoding.UTF8.GetBytes(string.Format("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">"
                    + "<soap:Body><{0} xmlns=\"{1}\">{2}</{0}></soap:Body></soap:Envelope>", operation, ns, parameters));
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                XmlDocument response = new XmlDocument();
                using (WebResponse answer = request.GetResponse())
                    response.Load(answer.GetResponseStream());
                return response.GetElementsByTagName(operation + "Result", ns)[0] as XmlElement;
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
