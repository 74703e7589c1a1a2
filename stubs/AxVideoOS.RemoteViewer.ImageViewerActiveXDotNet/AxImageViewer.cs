// Stand-in for the Windows Forms wrapper (AxImp output) of the VMS image viewer ActiveX control.
// The real control streams a camera from its recording server and paints the frames. This one
// keeps the viewer's state (connection, shown time, live or not, event switches), answers the
// calls the SDK makes and raises the control's events the way the control does: later, on the
// control's own event thread, one event per request, and only while that event is switched on.
// Its displayed image is a blank grey frame of the control's size. It knows no recordings, so it
// reports no alarm sequences.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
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

        private readonly BlockingCollection<Action> _events = new BlockingCollection<Action>();
        private bool _connected;
        private bool _imageShown;
        private double _time;
        private short _imageReceivedEvents;
        private short _connectResponseEvents;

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
        /// answers arrive after their request. An exception from a handler goes back to the
        /// control and is dropped, as COM does with event sinks.
        /// </summary>
        private void RaiseEvents()
        {
            foreach (Action raise in _events.GetConsumingEnumerable())
            {
                Thread.Sleep(20);
                try
                {
                    raise();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
                }
            }
        }

        public void Init()
        {
            _connected = false;
            _imageShown = false;
            _imageReceivedEvents = 0;
            _connectResponseEvents = 0;
        }

        /// <summary>
        /// Starts connecting with a device configuration XML: 0 when the XML cannot be read,
        /// otherwise 1, and the connect response follows.
        /// </summary>
        public int ConnectUsingCameraConfigurationXml(string userName, string password, string configurationXml)
        {
            try
            {
                new XmlDocument().LoadXml(configurationXml);
            }
            catch (XmlException)
            {
                return 0;
            }
            _connected = true;
            if (_connectResponseEvents != 0)
                _events.Add(() => onConnectResponseReceived?.Invoke(this, new _DImageViewerEvents_onConnectResponseReceivedEvent(1)));
            return 1;
        }

        public void Disconnect()
        {
            _connected = false;
            _imageShown = false;
        }

        public void LiveStart()
        {
            Show(ToMilliseconds(DateTime.UtcNow));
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

        /// <summary>Alarm sequences come from recordings, which this viewer has none of.</summary>
        public void GetAlarmsAround(double time, int countBefore, int countAfter)
        {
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
    }
}
