// Stand-in for the Security Center SDK media player (Genetec.Sdk.Media), used by 009's
// GenetecSCPlugin for live snapshots, event thumbnails and playback. A camera of the logged-on
// engine plays generated frames (a colour per camera, stamped with the frame time): ten a second
// while playing, and one a frame time after each seek.
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace Genetec.Sdk.Media
{
    /// <summary>
    /// VideoSourceFilter needs Initialize with a camera that the engine knows before PlayLive or
    /// ResumePlaying, which otherwise throw. Its timer ticks every 100 ms from construction but
    /// sends a frame only while Playing. A live frame carries the current UTC time; after a Seek,
    /// each tick sends the sought position and then moves it 100 ms on. Each frame's colour comes
    /// from the last three bytes of the camera Guid.
    /// </summary>
    public enum PlayerState { Stopped, Loading, Playing, Paused }

    public static class MediaPlayer
    {
        public static string CacheRootLocation { get; set; }

        public static void CleanUpStaticResources()
        {
        }
    }

    public class TimeRange
    {
        public TimeRange(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
    }

    public class DecodedBitmap : IDisposable
    {
        public DecodedBitmap(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; private set; }
        public void Dispose() { Bitmap.Dispose(); }
    }

    public class DecodedFrame : IDisposable
    {
        private readonly Color _colour;

        internal DecodedFrame(Color colour) { _colour = colour; }

        public DecodedBitmap GetBitmap()
        {
            var bitmap = new Bitmap(160, 120);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(_colour);
            return new DecodedBitmap(bitmap);
        }

        public void Dispose()
        {
        }
    }

    public class FrameDecodedEventArgs : EventArgs
    {
        internal FrameDecodedEventArgs(DateTime frameTime, DecodedFrame content)
        {
            FrameTime = frameTime;
            DecodedFrameContent = content;
        }

        /// <summary>UTC time of the frame.</summary>
        public DateTime FrameTime { get; private set; }
        public DecodedFrame DecodedFrameContent { get; private set; }
    }

    public class VideoSourceFilter : IDisposable
    {
        private readonly Timer _timer;
        private Guid _camera;
        private bool _live;
        private DateTime _position;

        public VideoSourceFilter()
        {
            _timer = new Timer(o => { if (State == PlayerState.Playing) SendFrame(); }, null, 100, 100);
        }

        public event EventHandler Started;
        public event EventHandler<FrameDecodedEventArgs> FrameDecoded;
        public event EventHandler PlaybackSequenceListRetreived;

        public PlayerState State { get; private set; }
        public bool IsEngineInitialized { get; private set; }
        public TimeRange TimeLineRange { get; private set; }

        public void Initialize(Engine engine, Guid camera)
        {
            if (engine.GetEntity(camera) == null)
                throw new ArgumentException("Unknown camera " + camera);
            _camera = camera;
            State = PlayerState.Stopped;
            TimeLineRange = null;
            IsEngineInitialized = true;
        }

        public void PlayLive()
        {
            _live = true;
            Play();
        }

        /// <summary>
        /// Loads the recordings of the range in the background, then raises
        /// PlaybackSequenceListRetreived.
        /// </summary>
        public void SetTimeLineRange(DateTime startTime, DateTime endTime)
        {
            TimeLineRange = new TimeRange(startTime, endTime);
            ThreadPool.QueueUserWorkItem(o => PlaybackSequenceListRetreived?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Returns at once; as a real player decodes, the sought frame comes a frame time (100 ms)
        /// later on a pool thread.
        /// </summary>
        public void Seek(DateTime time)
        {
            _live = false;
            _position = time;
            if (State == PlayerState.Stopped)
                State = PlayerState.Paused;
            Task.Delay(100).ContinueWith(t => SendFrame());
        }

        public void Pause()
        {
            if (State != PlayerState.Stopped)
                State = PlayerState.Paused;
        }

        public void ResumePlaying()
        {
            Play();
        }

        public void Stop()
        {
            State = PlayerState.Stopped;
        }

        public void Dispose()
        {
            State = PlayerState.Stopped;
            _timer.Dispose();
        }

        private void Play()
        {
            if (!IsEngineInitialized)
                throw new InvalidOperationException("The player is not initialized");
            State = PlayerState.Playing;
            Started?.Invoke(this, EventArgs.Empty);
        }

        private void SendFrame()
        {
            DateTime time = _live ? DateTime.UtcNow : _position;
            if (!_live && State == PlayerState.Playing)
                _position = _position.AddMilliseconds(100);
            byte[] id = _camera.ToByteArray();
            FrameDecoded?.Invoke(this, new FrameDecodedEventArgs(time, new DecodedFrame(Color.FromArgb(id[13], id[14], id[15]))));
        }
    }
}
