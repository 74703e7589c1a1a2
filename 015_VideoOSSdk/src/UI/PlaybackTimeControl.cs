/*
 * A COM-visible WinForms control that shows a playback clock and lets the user step through video
 * time, scrub it, or play it forward or in reverse. The step buttons raise their own events plus
 * PlaybackCommand. Dragging the fine or coarse knob sets _dx, which _updateTimer turns into an
 * exponential time rate; on release, _dragTimer springs the knob back to centre. Play forward or
 * reverse makes _updateTimer advance _time by real elapsed time multiplied by _speed, which the
 * playback knob sets. Layout and painting work in a 285x227 base space: each child keeps its base
 * rectangle in Tag, and DoResize scales those rectangles by _scalex and _scaley.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VideoOS.Sdk.UI.ComInterfaces;
using System.ComponentModel;

namespace VideoOS.Sdk.UI
{
    #region Classes / Types

    /// <summary>
    /// Summary description for PlaybackTimeControl.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlaybackTimeControlEvents))]
    [Guid("7D428291-D2F3-42c2-B11A-4A8AD543CE6C")]
    [ToolboxBitmap(typeof(PlaybackTimeControl))]
    [Description("")]
    [ComVisible(true)]
    public class PlaybackTimeControl : UserControl, IPlaybackTimeControl
    {
        /// <summary>
        /// Base width of the public visible part
        /// </summary>
        private const double _baseWidth = 285.0;
        /// <summary>
        /// Base height of the public visible part
        /// </summary>
        private const double _baseHeight = 227.0;

        /// <summary>
        /// Knob track geometry in base pixels: 35 + 217 + 33 = 285, the base width. The right limit
        /// 252 used in _dragButton_MouseMove is 35 + 217, and the centre is 35 + 108.5 = 143.5.
        /// </summary>
        private const double _dragLeft = 35.0;
        private const double _dragRight = 33.0;
        private const double _dragWidth = 217.0;
        private const double _dragCenter = 143.5;

        /// <summary>
        /// Knob offset from centre, in base pixels, at which the exponential speed curves in
        /// _updateTimer_Tick reach their maximum.
        /// </summary>
        private const double _maxSpeedAtRadius = 58.0;

        /// <summary>
        /// Non-sharp area in the middle of the playback control
        /// </summary>
        private const double _slaggRadius = 2;

        /// <summary>
        /// Time-rate multipliers for the fine knob. A value of 1 moves the clock by one timer
        /// interval of time per tick.
        /// </summary>
        private const double _minFineSpeedV = 0.400f; // min
        private const double _maxFineSpeedV = 20.000f; // max

        /// <summary>
        /// The coarse range starts where the fine range ends, so the two knobs together cover 0.4x
        /// to 2000x.
        /// </summary>
        private const double _minCoarseSpeedV = 20.000f; // min
        private const double _maxCoarseSpeedV = 2000.000f; // max


        /// <summary>
        /// Chosen so that min * exp(slope * 58) = max. Fine: ln(50)/58 ≈ 0.0674, so an offset of 29
        /// gives 0.4 * √50 ≈ 2.83. The float cast drops precision.
        /// </summary>
        private static readonly double _fineSpeedSlope = (float)Math.Log(_maxFineSpeedV / _minFineSpeedV) / _maxSpeedAtRadius;
        
        /// <summary>
        /// Coarse: ln(100)/58 ≈ 0.0794, so an offset of 58 gives 20 * 100 = 2000.
        /// </summary>
        private static readonly double _coarseSpeedSlope = (float)Math.Log(_maxCoarseSpeedV / _minCoarseSpeedV) / _maxSpeedAtRadius;

        private Panel _backgroundPanel;
        private PictureBox _backgroundPictureBox;

        /// <summary>
        /// Three horizontally draggable knobs. All three share the same mouse handlers and tell
        /// themselves apart by their Name.
        /// </summary>
        private StatePictureBox _dragButtonFinePictureBox;
        private StatePictureBox _dragButtonCoarsePictureBox;
        private StatePictureBox _dragButtonPlaybackPictureBox;
        /// <summary>
        /// The knob last pressed. It is set on MouseDown and read by both timers, and it stays null
        /// until the first press.
        /// </summary>
        private StatePictureBox _currentDragPictureBox = null;

        /// <summary>
        /// _dragTimer (20 ms) animates the spring-back of a released knob; _updateTimer (40 ms)
        /// moves the clock.
        /// </summary>
        private System.Windows.Forms.Timer _dragTimer;
        private System.Windows.Forms.Timer _updateTimer;

        /// <summary>
        /// _fineVx is the spring-back velocity in base pixels per tick. _dx is the knob centre's
        /// signed offset from _dragCenter in base pixels, and a positive value means forward.
        /// </summary>
        private double _fineVx = 0;
        private double _dx = 0;

        private DateTime _time = DateTime.Now;

        /// <summary>
        /// Current speed (when in pure playback mode, i.e. no coarse or fine buttons are used)
        /// </summary>
        private double _speed = 1;

        /// <summary>
        /// When in playback mode, the last time the time counter was updated
        /// </summary>
        private DateTime _lastUpdate = DateTime.MinValue;

        /// <summary>
        /// The ratio of the internal size to the 285x227 base. It is recomputed in DoResize and
        /// used for layout, painting and mouse coordinates.
        /// </summary>
        private double _scalex;
        private double _scaley;

        /// <summary>
        /// Step and play buttons. Their click handlers are wired in InitializeComponent.
        /// </summary>
        private StatePictureBox _previousPictureBox;
        private StatePictureBox _nextPictureBox;
        private StatePictureBox _previousSequencePictureBox;
        private StatePictureBox _nextSequencePictureBox;
        private StatePictureBox _firstImagePictureBox;
        private StatePictureBox _lastImagePictureBox;
        private StatePictureBox _stopPictureBox;
        private StatePictureBox _playForwardPictureBox;
        private StatePictureBox _playReversePictureBox;
        private System.ComponentModel.IContainer components;

        #region Event handling

        /// <summary>
        /// Event handler for when the time in PlaybackTimeControl changes
        /// </summary>
        public delegate void ChangeTimeEventHandler(object sender, ChangeTimeEventArgs e);

        #endregion

        #region Public properties

        /// <summary>
        /// The playback scale factor.
        /// </summary>
        [System.ComponentModel.DefaultValue(1.0)]
        public double Scale
        {
            // The getter derives scale from width alone. The setter sizes both axes and adds the
            // dock padding back, rounding with +0.5: Scale 2 gives 454 + top + bottom by 570 +
            // left + right.
            get { return InternalWidth / _baseWidth; }
            set
            {
                Height = (int)(_baseHeight * value + 0.5) + DockPadding.Top + DockPadding.Bottom;
                Width = (int)(_baseWidth * value + 0.5) + DockPadding.Left + DockPadding.Right;
            }
        }

        /// <summary>
        /// Automation support to strange event that changes time in PlaybackTimeControl
        /// </summary>
        public event ChangeTimeEventHandler ChangeTime;

        /// <summary>
        /// _drag is true while a fine or coarse knob is held. _dragTimer reads it to decide whether
        /// to clear _dx when the knob lands.
        /// </summary>
        private PlayState _play = PlayState.Stop;
        private bool _drag = false;
        
        /// <summary>
        /// Set the play state.
        /// </summary>
        [Browsable(false)]
        public PlayState Play
        {
            get { return _play; }
            set
            {
                // The setter acts only on a real change. Starting playback stamps Now so the first
                // tick measures real elapsed time. The button images and the timer are both
                // updated from the new state.
                if (value != _play)
                {
                    if (value == PlayState.Stop)
                        _lastUpdate = DateTime.MinValue;
                    else
                        _lastUpdate = DateTime.Now;
                    _play = value;
                    UpdateButtons();
                    _updateTimer.Enabled = Play != PlayState.Stop ? true : false;
                }
            }
        }

        /// <summary>
        /// Set the time
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            set
            {
                // Unlike SetPlaybackTime(DateTime), setting this property raises ChangeTime before
                // repainting.
                _time = value;
                OnChangeTime(this, new ChangeTimeEventArgs(_time));
                _backgroundPictureBox.Invalidate();
            }
        }

        /// <summary>
        /// Set the time
        /// </summary>
        public void SetPlaybackTime(DateTime time)
        {
            // Changes the displayed time without raising ChangeTime, so callers can push a time in
            // without triggering their own handlers.
            _time = time;
            _backgroundPictureBox.Invalidate();
        }

        /// <summary>
        /// Set the time
        /// </summary>
        public void SetPlaybackTime(double time, bool fire)
        {
            // The double form is converted by TimeConverter. fire decides whether ChangeTime is
            // raised.
            DateTime localTime = TimeConverter.FromDouble(time);
            this._time = localTime;
            if (fire)
            {
                OnChangeTime(this, new ChangeTimeEventArgs(this._time));
            }
            _backgroundPictureBox.Invalidate();
        }

        /// <summary>
        /// Get the time
        /// </summary>
        public double GetPlaybackTime()
        {
            // The inverse of the conversion in SetPlaybackTime(double, bool).
            return TimeConverter.ToDouble(_time);
        }

        public bool IsPlaying { get { return Play == PlayState.Stop ? false : true; } }

        #endregion

        #region Automation (supplement for .NET)
        /// <summary>
        /// Event handler for when you push one of the four buttons in PlaybackTimeControl
        /// </summary>
        public delegate void PlaybackCommandEventHandler(object sender, PlaybackCommandEventArgs e);

        /// <summary>
        /// Automation support to the event when you push one of the four buttons in PlaybackTimeControl
        /// </summary>
        public event PlaybackCommandEventHandler PlaybackCommand;
        #endregion

        #region Constructor

        public PlaybackTimeControl()
        {
            InitializeComponent();
            // The background is fixed at the base size; scaling is applied later by DoResize and
            // the paint handlers.
            _backgroundPictureBox.Size = new Size(285, 227);

            // Centres each knob on _dragCenter at its own row (120, 145, 174). Width / 2 is an
            // integer division.
            _dragButtonFinePictureBox.Location = new Point((int)(_dragCenter - _dragButtonFinePictureBox.Width / 2), 120);
            _dragButtonCoarsePictureBox.Location = new Point((int)(_dragCenter - _dragButtonCoarsePictureBox.Width / 2), 145);
            _dragButtonPlaybackPictureBox.Location = new Point((int)(_dragCenter - _dragButtonPlaybackPictureBox.Width / 2), 174);

            // Base-space positions of the step and play buttons, which DoResize scales.
            _previousPictureBox.Location = new Point(104, 72);
            _nextPictureBox.Location = new Point(150, 72);
            _previousSequencePictureBox.Location = new Point(64, 77);
            _nextSequencePictureBox.Location = new Point(202, 77);
            _firstImagePictureBox.Location = new Point(24, 72);
            _lastImagePictureBox.Location = new Point(242, 72);
            _stopPictureBox.Location = new Point(133, 200);
            _playForwardPictureBox.Location = new Point(183, 195);
            _playReversePictureBox.Location = new Point(83, 195);

            // Records each child's base rectangle in its Tag. This must come after all the
            // positions above and before DoResize, which unboxes every Tag as a Rectangle and
            // would throw on a child without one.
            Rectangle r;
            foreach (Control c in _backgroundPanel.Controls)
            {
                r = c.ClientRectangle;
                r.Offset(c.Location);
                c.Tag = r;
            }

            // Stretching lets the button images follow the box sizes that DoResize scales.
            _dragButtonFinePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _dragButtonCoarsePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _dragButtonPlaybackPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _previousPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _nextPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _previousSequencePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _nextSequencePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _lastImagePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _firstImagePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _playForwardPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _playReversePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _stopPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;

            // Computes the scale from the current size and applies it at once, so the control is
            // laid out correctly even before Load.
            _scalex = InternalWidth / _baseWidth;
            _scaley = InternalHeight / _baseHeight;
            DoResize();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raises the ChangeTime event.
        /// </summary>
        /// <param name="sender">Source for the event.</param>
        /// <param name="e">Empty event parameters.</param>
        protected virtual void OnChangeTime(object sender, ChangeTimeEventArgs e)
        {
            // The sender argument is ignored; handlers always receive this control as sender.
            if (ChangeTime != null)
                ChangeTime(this, e);
        }

        /// <summary>
        /// Raises the PlaybackCommand event.
        /// </summary>
        /// <param name="sender">Source for the event.</param>
        /// <param name="e">Empty event parameters.</param>
        protected virtual void OnPlaybackCommand(object sender, PlaybackCommandEventArgs e)
        {
            if (PlaybackCommand != null)
                PlaybackCommand(this, e);
        }

        /// <summary>
        /// Set playback to the first image of the video track.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Empty paramerer list.</param>
        protected virtual void OnFirstImage(object sender, EventArgs e)
        {
            // Each step-button click raises its specific event first, then the generic
            // PlaybackCommand with the matching GotoCommands value.
            if (FirstImage != null)
                FirstImage(this, e);
            OnPlaybackCommand(this, new PlaybackCommandEventArgs(VideoOS.Sdk.UI.GotoCommands.GotoStart));
        }

        /// <summary>
        /// Set playback to the previous sequence of the video track.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Empty paramerer list.</param>
        protected virtual void OnPreviousSequence(object sender, EventArgs e)
        {
            if (PreviousSequence != null)
                PreviousSequence(this, e);
            OnPlaybackCommand(this, new PlaybackCommandEventArgs(VideoOS.Sdk.UI.GotoCommands.GotoPreviousSequence));
        }

        /// <summary>
        /// Set playback to the previous image of the video track.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Empty paramerer list.</param>
        protected virtual void OnPreviousImage(object sender, EventArgs e)
        {
            if (PreviousImage != null)
                PreviousImage(this, e);
            OnPlaybackCommand(this, new PlaybackCommandEventArgs(VideoOS.Sdk.UI.GotoCommands.GotoPrevious));
        }

        /// <summary>
        /// Set playback to the next image of the video track.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Empty paramerer list.</param>
        protected virtual void OnNextImage(object sender, EventArgs e)
        {
            if (NextImage != null)
                NextImage(this, e);
            OnPlaybackCommand(this, new PlaybackCommandEventArgs(VideoOS.Sdk.UI.GotoCommands.GotoNext));
        }

        /// <summary>
        /// Set playback to the next sequence of the video track.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Empty paramerer list.</param>
        protected virtual void OnNextSequence(object sender, EventArgs e)
        {
            if (NextSequence != null)
                NextSequence(this, e);
            OnPlaybackCommand(this, new PlaybackCommandEventArgs(VideoOS.Sdk.UI.GotoCommands.GotoNextSequence));
        }

        /// <summary>
        /// Set playback to the last image in the video track.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Empty paramerer list.</param>
        protected virtual void OnLatestImage(object sender, EventArgs e)
        {
            if (LatestImage != null)
                LatestImage(this, e);
            OnPlaybackCommand(this, new PlaybackCommandEventArgs(VideoOS.Sdk.UI.GotoCommands.GotoEnd));
        }

        /// <summary>
        /// Automation support to set playback to the first image of the video track.
        /// </summary>
        public event EventHandler FirstImage;

        /// <summary>
        /// Automation support to set playback to the previous sequence of the video track.
        /// </summary>
        public event EventHandler PreviousSequence;

        /// <summary>
        /// Automation support to set playback to the previous image of the video track.
        /// </summary>
        public event EventHandler PreviousImage;

        /// <summary>
        /// Automation support to set playback to the next image of the video track.
        /// </summary>
        public event EventHandler NextImage;

        /// <summary>
        /// Automation support to set playback to the next sequence of the video track.
        /// </summary>
        public event EventHandler NextSequence;

        /// <summary>
        /// Automation support to set playback to the last image in the video track.
        /// </summary>
        public event EventHandler LatestImage;

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlaybackTimeControl));
            this._backgroundPanel = new System.Windows.Forms.Panel();
            this._previousPictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._nextPictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._previousSequencePictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._nextSequencePictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._firstImagePictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._lastImagePictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._stopPictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._playForwardPictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._playReversePictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._dragButtonFinePictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._dragButtonCoarsePictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._dragButtonPlaybackPictureBox = new VideoOS.Sdk.UI.StatePictureBox();
            this._backgroundPictureBox = new System.Windows.Forms.PictureBox();
            this._dragTimer = new System.Windows.Forms.Timer(this.components);
            this._updateTimer = new System.Windows.Forms.Timer(this.components);
            this._backgroundPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._previousPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nextPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._previousSequencePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nextSequencePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._firstImagePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lastImagePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._stopPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._playForwardPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._playReversePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dragButtonFinePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dragButtonCoarsePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dragButtonPlaybackPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._backgroundPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _backgroundPanel
            // 
            this._backgroundPanel.Controls.Add(this._previousPictureBox);
            this._backgroundPanel.Controls.Add(this._nextPictureBox);
            this._backgroundPanel.Controls.Add(this._previousSequencePictureBox);
            this._backgroundPanel.Controls.Add(this._nextSequencePictureBox);
            this._backgroundPanel.Controls.Add(this._firstImagePictureBox);
            this._backgroundPanel.Controls.Add(this._lastImagePictureBox);
            this._backgroundPanel.Controls.Add(this._stopPictureBox);
            this._backgroundPanel.Controls.Add(this._playForwardPictureBox);
            this._backgroundPanel.Controls.Add(this._playReversePictureBox);
            this._backgroundPanel.Controls.Add(this._dragButtonFinePictureBox);
            this._backgroundPanel.Controls.Add(this._dragButtonCoarsePictureBox);
            this._backgroundPanel.Controls.Add(this._dragButtonPlaybackPictureBox);
            this._backgroundPanel.Controls.Add(this._backgroundPictureBox);
            resources.ApplyResources(this._backgroundPanel, "_backgroundPanel");
            this._backgroundPanel.Name = "_backgroundPanel";
            this._backgroundPanel.Paint += new System.Windows.Forms.PaintEventHandler(this._backgroundPanel_Paint);
            this._backgroundPanel.Resize += new System.EventHandler(this.PlaybackTimeControl_Resize);
            // 
            // _previousPictureBox
            // 
            this._previousPictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_previousPictureBox.ActiveImage")));
            this._previousPictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._previousPictureBox, "_previousPictureBox");
            this._previousPictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_previousPictureBox.MouseOverImage")));
            this._previousPictureBox.Name = "_previousPictureBox";
            this._previousPictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_previousPictureBox.PlaneImage")));
            this._previousPictureBox.TabStop = false;
            this._previousPictureBox.Click += new System.EventHandler(this.OnPreviousImage);
            // 
            // _nextPictureBox
            // 
            this._nextPictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_nextPictureBox.ActiveImage")));
            this._nextPictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._nextPictureBox, "_nextPictureBox");
            this._nextPictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_nextPictureBox.MouseOverImage")));
            this._nextPictureBox.Name = "_nextPictureBox";
            this._nextPictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_nextPictureBox.PlaneImage")));
            this._nextPictureBox.TabStop = false;
            this._nextPictureBox.Click += new System.EventHandler(this.OnNextImage);
            // 
            // _previousSequencePictureBox
            // 
            this._previousSequencePictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_previousSequencePictureBox.ActiveImage")));
            this._previousSequencePictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._previousSequencePictureBox, "_previousSequencePictureBox");
            this._previousSequencePictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_previousSequencePictureBox.MouseOverImage")));
            this._previousSequencePictureBox.Name = "_previousSequencePictureBox";
            this._previousSequencePictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_previousSequencePictureBox.PlaneImage")));
            this._previousSequencePictureBox.TabStop = false;
            this._previousSequencePictureBox.Click += new System.EventHandler(this.OnPreviousSequence);
            // 
            // _nextSequencePictureBox
            // 
            this._nextSequencePictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_nextSequencePictureBox.ActiveImage")));
            this._nextSequencePictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._nextSequencePictureBox, "_nextSequencePictureBox");
            this._nextSequencePictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_nextSequencePictureBox.MouseOverImage")));
            this._nextSequencePictureBox.Name = "_nextSequencePictureBox";
            this._nextSequencePictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_nextSequencePictureBox.PlaneImage")));
            this._nextSequencePictureBox.TabStop = false;
            this._nextSequencePictureBox.Click += new System.EventHandler(this.OnNextSequence);
            // 
            // _firstImagePictureBox
            // 
            this._firstImagePictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_firstImagePictureBox.ActiveImage")));
            this._firstImagePictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._firstImagePictureBox, "_firstImagePictureBox");
            this._firstImagePictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_firstImagePictureBox.MouseOverImage")));
            this._firstImagePictureBox.Name = "_firstImagePictureBox";
            this._firstImagePictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_firstImagePictureBox.PlaneImage")));
            this._firstImagePictureBox.TabStop = false;
            this._firstImagePictureBox.Click += new System.EventHandler(this.OnFirstImage);
            // 
            // _lastImagePictureBox
            // 
            this._lastImagePictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_lastImagePictureBox.ActiveImage")));
            this._lastImagePictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._lastImagePictureBox, "_lastImagePictureBox");
            this._lastImagePictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_lastImagePictureBox.MouseOverImage")));
            this._lastImagePictureBox.Name = "_lastImagePictureBox";
            this._lastImagePictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_lastImagePictureBox.PlaneImage")));
            this._lastImagePictureBox.TabStop = false;
            this._lastImagePictureBox.Click += new System.EventHandler(this.OnLatestImage);
            // 
            // _stopPictureBox
            // 
            this._stopPictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_stopPictureBox.ActiveImage")));
            this._stopPictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._stopPictureBox, "_stopPictureBox");
            this._stopPictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_stopPictureBox.MouseOverImage")));
            this._stopPictureBox.Name = "_stopPictureBox";
            this._stopPictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_stopPictureBox.PlaneImage")));
            this._stopPictureBox.TabStop = false;
            this._stopPictureBox.Click += new System.EventHandler(this._stopPictureBox_Click);
            // 
            // _playForwardPictureBox
            // 
            this._playForwardPictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_playForwardPictureBox.ActiveImage")));
            this._playForwardPictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._playForwardPictureBox, "_playForwardPictureBox");
            this._playForwardPictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_playForwardPictureBox.MouseOverImage")));
            this._playForwardPictureBox.Name = "_playForwardPictureBox";
            this._playForwardPictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_playForwardPictureBox.PlaneImage")));
            this._playForwardPictureBox.TabStop = false;
            this._playForwardPictureBox.MouseLeave += new System.EventHandler(this._playForwardPictureBox_MouseLeave);
            this._playForwardPictureBox.Click += new System.EventHandler(this._playForwardPictureBox_Click);
            this._playForwardPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this._playForwardPictureBox_MouseUp);
            // 
            // _playReversePictureBox
            // 
            this._playReversePictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_playReversePictureBox.ActiveImage")));
            this._playReversePictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._playReversePictureBox, "_playReversePictureBox");
            this._playReversePictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_playReversePictureBox.MouseOverImage")));
            this._playReversePictureBox.Name = "_playReversePictureBox";
            this._playReversePictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_playReversePictureBox.PlaneImage")));
            this._playReversePictureBox.TabStop = false;
            this._playReversePictureBox.MouseLeave += new System.EventHandler(this._playReversePictureBox_MouseLeave);
            this._playReversePictureBox.Click += new System.EventHandler(this._playReversePictureBox_Click);
            this._playReversePictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this._playReversePictureBox_MouseUp);
            // 
            // _dragButtonFinePictureBox
            // 
            this._dragButtonFinePictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_dragButtonFinePictureBox.ActiveImage")));
            this._dragButtonFinePictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._dragButtonFinePictureBox, "_dragButtonFinePictureBox");
            this._dragButtonFinePictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_dragButtonFinePictureBox.MouseOverImage")));
            this._dragButtonFinePictureBox.Name = "_dragButtonFinePictureBox";
            this._dragButtonFinePictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_dragButtonFinePictureBox.PlaneImage")));
            this._dragButtonFinePictureBox.TabStop = false;
            this._dragButtonFinePictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this._dragButton_MouseMove);
            this._dragButtonFinePictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this._dragButton_MouseDown);
            this._dragButtonFinePictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this._dragButton_MouseUp);
            // 
            // _dragButtonCoarsePictureBox
            // 
            this._dragButtonCoarsePictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_dragButtonCoarsePictureBox.ActiveImage")));
            this._dragButtonCoarsePictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._dragButtonCoarsePictureBox, "_dragButtonCoarsePictureBox");
            this._dragButtonCoarsePictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_dragButtonCoarsePictureBox.MouseOverImage")));
            this._dragButtonCoarsePictureBox.Name = "_dragButtonCoarsePictureBox";
            this._dragButtonCoarsePictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_dragButtonCoarsePictureBox.PlaneImage")));
            this._dragButtonCoarsePictureBox.TabStop = false;
            this._dragButtonCoarsePictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this._dragButton_MouseMove);
            this._dragButtonCoarsePictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this._dragButton_MouseDown);
            this._dragButtonCoarsePictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this._dragButton_MouseUp);
            // 
            // _dragButtonPlaybackPictureBox
            // 
            this._dragButtonPlaybackPictureBox.ActiveImage = ((System.Drawing.Image)(resources.GetObject("_dragButtonPlaybackPictureBox.ActiveImage")));
            this._dragButtonPlaybackPictureBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._dragButtonPlaybackPictureBox, "_dragButtonPlaybackPictureBox");
            this._dragButtonPlaybackPictureBox.MouseOverImage = ((System.Drawing.Image)(resources.GetObject("_dragButtonPlaybackPictureBox.MouseOverImage")));
            this._dragButtonPlaybackPictureBox.Name = "_dragButtonPlaybackPictureBox";
            this._dragButtonPlaybackPictureBox.PlaneImage = ((System.Drawing.Image)(resources.GetObject("_dragButtonPlaybackPictureBox.PlaneImage")));
            this._dragButtonPlaybackPictureBox.TabStop = false;
            this._dragButtonPlaybackPictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this._dragButton_MouseMove);
            this._dragButtonPlaybackPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this._dragButton_MouseDown);
            this._dragButtonPlaybackPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this._dragButton_MouseUp);
            // 
            // _backgroundPictureBox
            // 
            resources.ApplyResources(this._backgroundPictureBox, "_backgroundPictureBox");
            this._backgroundPictureBox.Name = "_backgroundPictureBox";
            this._backgroundPictureBox.TabStop = false;
            this._backgroundPictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this._backgroundPictureBox_Paint);
            // 
            // _dragTimer
            // 
            this._dragTimer.Interval = 20;
            this._dragTimer.Tick += new System.EventHandler(this._dragTimer_Tick);
            // 
            // _updateTimer
            // 
            this._updateTimer.Interval = 40;
            this._updateTimer.Tick += new System.EventHandler(this._updateTimer_Tick);
            // 
            // PlaybackTimeControl
            // 
            this.Controls.Add(this._backgroundPanel);
            this.Name = "PlaybackTimeControl";
            resources.ApplyResources(this, "$this");
            this.AutoSizeChanged += new System.EventHandler(this.PlaybackTimeControl_Resize);
            this.Load += new System.EventHandler(this.PlaybackTimeControl_Load);
            this.LocationChanged += new System.EventHandler(this.PlaybackTimeControl_Resize);
            this.MarginChanged += new System.EventHandler(this.PlaybackTimeControl_Resize);
            this.PaddingChanged += new System.EventHandler(this.PlaybackTimeControl_Resize);
            this.Resize += new System.EventHandler(this.PlaybackTimeControl_Resize);
            this.SizeChanged += new System.EventHandler(this.PlaybackTimeControl_Resize);
            this.ClientSizeChanged += new System.EventHandler(this.PlaybackTimeControl_Resize);
            this._backgroundPanel.ResumeLayout(false);
            this._backgroundPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._previousPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nextPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._previousSequencePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nextSequencePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._firstImagePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lastImagePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._stopPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._playForwardPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._playReversePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dragButtonFinePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dragButtonCoarsePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dragButtonPlaybackPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._backgroundPictureBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Wired to size, padding, margin, location and auto-size changes on the control, and to
        /// Resize on the panel.
        /// </summary>
        private void PlaybackTimeControl_Resize(object sender, EventArgs e)
        {
            DoResize();
        }

        private void DoResize()
        {
            // Scaling always starts from the base rectangle stored in Tag, so repeated resizes do
            // not build up rounding error. At scale 2, a box at base (133, 200) moves to (266,
            // 400).
            _scalex = InternalWidth / _baseWidth;
            _scaley = InternalHeight / _baseHeight;
            _backgroundPanel.Invalidate();
            Rectangle r;
            foreach (Control c in _backgroundPanel.Controls)
            {
                r = (Rectangle)c.Tag;
                c.Location = new Point((int)(r.Left * _scalex), (int)(r.Top * _scaley));
                c.Size = new Size((int)(r.Width * _scalex), (int)(r.Height * _scaley));
            }
        }

        /// <summary>
        /// Draws the background picture box's image across the panel, scaled with the same factors
        /// as the children.
        /// </summary>
        private void _backgroundPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.ScaleTransform((float)_scalex, (float)_scaley);
            g.DrawImage(_backgroundPictureBox.Image, 0, 0);
        }

        /// <summary>
        /// Pressing the fine or coarse knob stops playback and marks a drag. Pressing any knob
        /// halts a running spring-back and makes that knob the current one. Pressing the playback
        /// knob leaves playback running.
        /// </summary>
        private void _dragButton_MouseDown(object sender, MouseEventArgs e)
        {
            StatePictureBox pictureBox = sender as StatePictureBox;
            if (pictureBox != null)
            {
                switch (pictureBox.Name)
                {
                    case "_dragButtonFinePictureBox":
                    case "_dragButtonCoarsePictureBox":
                        Play = PlayState.Stop;
                        _drag = true;
                        break;
                }
            }
            _dragTimer.Enabled = false;

            _currentDragPictureBox = pictureBox;
        }

        /// <summary>
        /// Releasing fine or coarse stops clock updates and starts the spring-back. Releasing the
        /// playback knob keeps its speed, unless it lies within 7 base pixels of centre.
        /// </summary>
        private void _dragButton_MouseUp(object sender, MouseEventArgs e)
        {
            StatePictureBox pictureBox = sender as StatePictureBox;
            if (pictureBox != null)
            {
                switch (pictureBox.Name)
                {
                    case "_dragButtonFinePictureBox":
                    case "_dragButtonCoarsePictureBox":
                        _updateTimer.Enabled = false;
                        _dragTimer.Enabled = true;
                        _drag = false;
                        break;
                    case "_dragButtonPlaybackPictureBox":
                        // For example, releasing at _dx = 5 snaps the knob to centre and resets
                        // _speed to 1.
                        if (Math.Abs(_dx) < 7)
                        {
                            _dx = 0;
                            _speed = 1;
                            // Positions the knob centre at the scaled track centre, then repaints
                            // so the speed label shows 1.00x.
                            _dragButtonPlaybackPictureBox.Left = (int)(_dragCenter * this._scalex - (_dragButtonPlaybackPictureBox.Width / 2.0));
                            Refresh();
                        }
                        break;
                }
            }
        }

        private void _dragButton_MouseMove(object sender, MouseEventArgs e)
        {
            PictureBox pictureBox = sender as PictureBox;
            // Acts only while the left button is held. e.X is relative to the knob, so the knob's
            // centre follows the cursor.
            if (pictureBox != null && (e.Button == MouseButtons.Left))
            {
                int i = pictureBox.Left + e.X - pictureBox.Width / 2;
                // Clamps the left edge between the scaled track start (35) and the scaled track
                // end (252) minus the knob width.
                i = Math.Max((int)(_dragLeft * this._scalex), i);
                i = Math.Min(((int)(252 * this._scalex) - pictureBox.Width), i);

                pictureBox.Left = i;
                // Writes the new position back into Tag in base coordinates, so a resize keeps the
                // knob where it was dragged.
                Rectangle r = (Rectangle)pictureBox.Tag;
                r.Location = new Point((int)(i / this._scalex), r.Top);
                pictureBox.Tag = r;

                // The centre offset from 143.5 in base pixels: left/sx + (w/2)/sx − 108.5 − 35.
                _dx = pictureBox.Left / this._scalex - 108.5 - _dragLeft + pictureBox.Width / 2 / this._scalex;
                // Lets _updateTimer move the clock while fine or coarse is held. For the playback
                // knob, the tick only refreshes the display, or plays if playback is on.
                _updateTimer.Enabled = true;
                if (pictureBox.Name == "_dragButtonPlaybackPictureBox")
                {
                    // x is the knob centre's offset and the half-range is (217 − w/sx)/2. b runs
                    // from about 1 at centre to 30 at the right end and −28 at the left end,
                    // truncated toward zero. bb = (28 + b)/28 maps the left half onto 0 to about
                    // 1.
                    double x = (_dragButtonPlaybackPictureBox.Left + _dragButtonPlaybackPictureBox.Width / 2.0) / _scalex - _dragCenter;
                    double b = (int)(1 + 29 * x / ((_dragWidth - _dragButtonPlaybackPictureBox.Width / _scalex) / 2.0));
                    double bb = (28.00 + b) / 28.00;
                    // Right of centre, speeds are whole numbers from 1 to 30. Left of centre, they
                    // are fractions: x = −half/2 gives b = −13 and _speed = 15/28 ≈ 0.536. The far
                    // left gives 0, shown as pause.
                    if (_dx > 0)
                        _speed = b;
                    else
                        _speed = bb;
                }
            }
        }

        private void _dragTimer_Tick(object sender, EventArgs e)
        {
            // A damped spring. On each 20 ms tick the velocity gains −0.2·dx and then decays by
            // 0.8. Starting from dx = 50 at rest, the first step moves the knob 8 base pixels
            // left.
            double x = _currentDragPictureBox.Left / _scalex;
            _dx = x - _dragCenter + _currentDragPictureBox.Width / 2 / _scalex;
            // The animation continues until the knob is within 5 base pixels of centre and the
            // truncated velocity is zero.
            if (Math.Abs(_dx) >= 5 || (int)_fineVx != 0)
            {
                _fineVx += -_dx * 0.2f;
                _fineVx *= 0.8f;
                _currentDragPictureBox.Left = (int)((x + _fineVx) * _scalex);
            }
            else
            {
                // Snaps exactly to centre and stops the timer. After a release (!_drag), clearing
                // _dx makes _updateTimer_Tick stop using the drag branch, and the method returns
                // before the Tag update.
                _currentDragPictureBox.Left = (int)(_dragCenter * _scalex) - _currentDragPictureBox.Width / 2;
                _dragTimer.Enabled = false;
                if (!_drag)
                {
                    _dx = 0;
                    return;
                }
            }
            // Keeps the stored base rectangle in step with the animated position so a resize
            // mid-animation lands correctly.
            Rectangle r = (Rectangle)_currentDragPictureBox.Tag;
            r.Location = new Point((int)(_currentDragPictureBox.Left / _scalex), r.Top);
            _currentDragPictureBox.Tag = r;
        }

        /// <summary>
        /// Update the time shown.
        /// </summary>
        protected void InternalUpdateTime(DateTime time)
        {
            // Like the Time setter, but Update forces an immediate repaint so the clock is drawn
            // on every timer tick.
            _time = time;
            OnChangeTime(this, new ChangeTimeEventArgs(_time));
            _backgroundPictureBox.Invalidate();
            _backgroundPictureBox.Update();
        }

        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            // Drag branch. It applies only to the fine or coarse knob with a non-zero offset; the
            // playback knob only sets _speed.
            if (_dx != 0 && _currentDragPictureBox != null && _currentDragPictureBox.Name != "_dragButtonPlaybackPictureBox")
            {
                double v = 1;
                // Offsets of 2 base pixels or less keep v at 1.
                if (Math.Abs(_dx) > 2)
                {
                    switch (_currentDragPictureBox.Name)
                    {
                        case "_dragButtonFinePictureBox":
                            // fine
                            v = _minFineSpeedV * Math.Exp(_fineSpeedSlope * Math.Abs(_dx));
                            break;
                        case "_dragButtonCoarsePictureBox":
                            // coarse
                            v = _minCoarseSpeedV * Math.Exp(_coarseSpeedSlope * Math.Abs(_dx));
                            break;
                    }
                }
                // Converts the multiplier to ticks for one 40 ms interval. At fine |dx| = 58 and
                // _speed 1: 20 × 40 × 10000 = 8,000,000 ticks, which is 0.8 s per tick. _speed
                // also scales this, so a _speed of 0 freezes it.
                v *= _speed * _updateTimer.Interval * System.TimeSpan.TicksPerMillisecond;

                if (_dx > 0)
                    InternalUpdateTime(this.Time + new TimeSpan((long)v));
                else
                    InternalUpdateTime(this.Time - new TimeSpan((long)v));
            }
            // change time when play is set
            else if (IsPlaying)
            {
                // Play branch. It advances by real elapsed time multiplied by _speed: at 2x with
                // 45 ms elapsed, 2 × 45 × 10000 = 900,000 ticks, which is 90 ms.
                DateTime now = DateTime.Now;
                double currentdiff = 0.0f;
                if (_lastUpdate == DateTime.MinValue)
                    currentdiff = _speed * _updateTimer.Interval * System.TimeSpan.TicksPerMillisecond;
                else
                    currentdiff = _speed * (now - _lastUpdate).TotalMilliseconds * System.TimeSpan.TicksPerMillisecond;

                if (Play == PlayState.Forward)
                    InternalUpdateTime(this.Time + new TimeSpan((long)currentdiff));
                else
                    InternalUpdateTime(this.Time - new TimeSpan((long)currentdiff));
                // Stamps this tick so the next one measures only its own interval, even if ticks
                // arrive late.
                _lastUpdate = now;
            }
            else
                if (_currentDragPictureBox.Name == "_dragButtonPlaybackPictureBox")
                Refresh();
        }

        private void _backgroundPictureBox_Paint(object sender, PaintEventArgs e)
        {
            // A disabled control paints no text.
            if (!Enabled)
                return;
            Graphics g = e.Graphics;
            g.ScaleTransform((float)_scalex, (float)_scaley);

            Font font = new Font("Tahoma", 9.0f, GraphicsUnit.Pixel);
            Font font1 = new Font("Tahoma", 12.0f, GraphicsUnit.Pixel);
            Font font2 = new Font("Tahoma", 25.0f, GraphicsUnit.Pixel);

            String s;
            // Builds the speed label from the integer part plus two truncated decimal digits:
            // 0.536 gives "0.53x", 0.5 gives "0.50x", 15 gives "15.00x".
            if (_speed == 0.0)
                s = "pause";
            else
            {
                s = ((int)_speed).ToString(System.Globalization.CultureInfo.InvariantCulture);
                int h = (int)(_speed * 10) % 10;
                int hh = (int)(_speed * 100) % 10;
                if (h == 0 && hh == 0)
                    s += ".00x";
                else if (h != 0 && hh == 0)
                    s += "." + h + "0x";
                else
                    s += "." + h + hh + "x";
            }

            // Top band in base coordinates: the date on the left and the speed on the right at 12
            // px, then the time of day 20 px lower, centred at 25 px.
            Rectangle rtop = new Rectangle(10, 10, 267, 100);
            StringFormat strformat = new StringFormat();
            g.DrawString(Time.ToLongDateString(), font1, System.Drawing.Brushes.Black, rtop, strformat);
            strformat.Alignment = StringAlignment.Far;
            g.DrawString(s, font1, System.Drawing.Brushes.Black, rtop, strformat);
            rtop.Offset(0, 20);
            strformat.Alignment = StringAlignment.Center;
            g.DrawString(Time.ToString("HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture), font2, System.Drawing.Brushes.Black, rtop, strformat);
            // The format is centre-aligned at this point, so each x coordinate is the centre of
            // its label.
            g.DrawString(Resources.Back, font, System.Drawing.Brushes.Black, 17, 132, strformat);
            g.DrawString(Resources.Time, font, System.Drawing.Brushes.Black, 142.5f, 132, strformat);
            g.DrawString(Resources.Forth, font, System.Drawing.Brushes.Black, 269, 132, strformat);
            g.DrawString(Resources.Slow, font, System.Drawing.Brushes.Black, 17, 174, strformat);
            g.DrawString(Resources.Fast, font, System.Drawing.Brushes.Black, 269, 174, strformat);
            g.DrawString(Resources.Playback, font, System.Drawing.Brushes.Black, 142.5f, 187, strformat);
            // Fonts and the format are created and disposed on every paint.
            strformat.Dispose();
            font.Dispose();
            font1.Dispose();
            font2.Dispose();
        }

        private void _stopPictureBox_Click(object sender, EventArgs e)
        {
            StopPlayback();
        }

        private void UpdateButtons()
        {
            // Exactly one branch matches each state. Forward and reverse show their active image
            // in their own state. The stop button always gets its plain image.
            if (Play == PlayState.Stop)
            {
                _playForwardPictureBox.Image = _playForwardPictureBox.PlaneImage;
                _playReversePictureBox.Image = _playReversePictureBox.PlaneImage;
                _stopPictureBox.Image = _stopPictureBox.PlaneImage;
            }
            if (Play == PlayState.Forward)
            {
                _playForwardPictureBox.Image = _playForwardPictureBox.ActiveImage;
                _playReversePictureBox.Image = _playReversePictureBox.PlaneImage;
                _stopPictureBox.Image = _stopPictureBox.PlaneImage;
            }
            if (Play == PlayState.Reverse)
            {
                _playForwardPictureBox.Image = _playForwardPictureBox.PlaneImage;
                _playReversePictureBox.Image = _playReversePictureBox.ActiveImage;
                _stopPictureBox.Image = _stopPictureBox.PlaneImage;
            }
        }

        private void _playForwardPictureBox_Click(object sender, EventArgs e)
        {
            Play = PlayState.Forward;
            // The Play setter ignores an unchanged value, so the timer is enabled here explicitly
            // as well.
            _updateTimer.Enabled = true;
        }

        private void _playReversePictureBox_Click(object sender, EventArgs e)
        {
            Play = PlayState.Reverse;
            _updateTimer.Enabled = true;
        }

        private void _playForwardPictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Reapplies the state images after mouse interaction so the buttons reflect Play.
            UpdateButtons();
        }

        private void _playForwardPictureBox_MouseLeave(object sender, EventArgs e)
        {
            if (Play == PlayState.Forward)
                UpdateButtons();
        }

        private void _playReversePictureBox_MouseLeave(object sender, EventArgs e)
        {
            if (Play == PlayState.Reverse)
                UpdateButtons();
        }

        private void _playReversePictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Stop playback
        /// </summary>
        public void StopPlayback()
        {
            // Disables the timer before setting Stop. This stops it even when Play is already
            // Stop, where the setter does nothing, for example after a playback-knob drag started
            // it.
            _updateTimer.Enabled = false;
            Play = PlayState.Stop;
        }

        /// <summary>
        /// The internal width is different from the width of the PictureBox
        /// because of the fixed size in desing mode and boarder that has to be there
        /// to make it look good.
        /// </summary>
        public double InternalWidth
        {
            // Size minus dock padding on each side. Both scale factors derive from this and
            // InternalHeight.
            get { return Width - DockPadding.Left - DockPadding.Right; }
        }

        /// <summary>
        /// The internal height is different from the height of the PictureBox
        /// because of the fixed size in desing mode and boarder that has to be there
        /// to make it look good.
        /// </summary>
        public double InternalHeight
        {
            get { return Height - DockPadding.Top - DockPadding.Bottom; }
        }

        /// <summary>
        /// Was Control.Enabled virtual function in Microsoft .NET 1.0
        /// </summary>
        public bool Enabled
        {
            // Hides base.Enabled. The setter also enables or disables every child of the
            // background panel; this only runs when the property is reached through this type.
            get { return base.Enabled;}
            set 
            {
                base.Enabled = value;
                foreach (Control c in _backgroundPanel.Controls)
                {
                    c.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Register PlaybackTimeControl as a server for the browser.
        /// </summary>
        /// <param name="t">Type of PlaybackTimeControl.</param>
        [System.Runtime.InteropServices.ComRegisterFunction]
        private static void ComRegister(System.Type t)
        {
            // COM registration and unregistration are both handed to Register with this type.
            Register.ComRegister(t);
        }

        /// <summary>
        /// Undo registrering of PlaybackTimeControl as a server for the browser.
        /// </summary>
        /// <param name="t">Type of PlaybackTimeControl.</param>
        [System.Runtime.InteropServices.ComUnregisterFunction]
        private static void ComUnregister(System.Type t)
        {
            Register.ComUnregister(t);
        }

        private void PlaybackTimeControl_Load(object sender, System.EventArgs e)
        {
            // Lays out again once the control is loaded and its final size is known.
            DoResize();
        }

        private void PlaybackTimeControl_Resize(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            // An overload taking LayoutEventArgs that does the same re-layout.
            DoResize();
        }

        private void _backgroundPictureBox_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Lays out again after an asynchronous image load completes.
            DoResize();
        }
    }

    #endregion
}
