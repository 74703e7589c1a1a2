using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;

using VideoOS.Sdk.Properties;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// VideoViewControl provides controls for playing video from
	/// cameras attached to an access point.
	/// </summary>
	[ClassInterface( ClassInterfaceType.None )]
	[Guid( "A67FCE62-694C-4e4e-A4E5-12036F18C3ED" )]
	[ComSourceInterfaces( typeof( VideoOS.Sdk.UI.ComInterfaces.IVideoViewControl ) )]
	[ComVisible( true )]
	public class VideoViewControl : System.Windows.Forms.UserControl , VideoOS.Sdk.UI.ComInterfaces.IVideoViewControl
	{
		private VideoOS.Sdk.SystemInformation.SystemInfo	_systemInfo = new VideoOS.Sdk.SystemInformation.SystemInfo();
		private AttachedCameraCollection					_attachedCameras = new AttachedCameraCollection();

		private System.Windows.Forms.Panel _timeControlPanel;
		private System.Windows.Forms.Splitter _splitter;
		private System.Windows.Forms.Panel _matrixPanel;
		private PlaybackTimeControl _timeControl;
		private MatrixView _matrix;

		/// <summary>
		/// Constructor. Does the same as MyBase.New
		/// </summary>
		public VideoViewControl()
		{
			InitializeComponent();

			_attachedCameras.ItemAdded += new EventHandler<AttachedCameraCollection.CameraListItemEventArgs>(_attachedCameras_ItemAdded);
			_attachedCameras.ItemRemoved += new EventHandler<AttachedCameraCollection.CameraListItemEventArgs>(_attachedCameras_ItemRemoved);
		}

		/// <summary>
		/// Rebuilds the whole grid from the current collection rather than removing one item, so
		/// the order always matches AttachedCameras.
		/// </summary>
		private void _attachedCameras_ItemRemoved(object sender, AttachedCameraCollection.CameraListItemEventArgs e)
		{
			_matrix.Items.Clear();

			foreach (VideoOS.Sdk.SystemInformation.Camera camera in this._attachedCameras)
			{
				VideoViewerMatrixItem item = new VideoViewerMatrixItem();
				item.Connect(this._systemInfo);
				item.SelectCamera(camera);
				_matrix.Items.Add(item);
			}
			// With no items the grid keeps its previous size.
			if (_matrix.Items.Count > 0)
				_matrix.AutoSizeGrid();
		}

		/// <summary>
		/// Rebuilds every item, so adding one camera reconnects all the cameras already shown.
		/// </summary>
		private void _attachedCameras_ItemAdded(object sender, AttachedCameraCollection.CameraListItemEventArgs e)
		{
			_matrix.Items.Clear();

			foreach (VideoOS.Sdk.SystemInformation.Camera camera in this._attachedCameras)
			{
				VideoViewerMatrixItem item = new VideoViewerMatrixItem();
				item.Connect(this._systemInfo);
				item.SelectCamera(camera);
				_matrix.Items.Add(item);
			}
			if (_matrix.Items.Count > 0)
				_matrix.AutoSizeGrid();
		}

		#region ILogOnStatus Members

		/// <summary>
		/// Returns true if there is a connection to the server (access point).
		/// </summary>
		public bool IsConnected
		{
			get { return _systemInfo.IsConnected; }
		}

		/// <summary>
		/// Connects control to XProtect
		/// </summary>
		/// <param name="serverAddress">IPAddress of server</param>
		/// <param name="userName">User name</param>
		/// <param name="password">Password</param>
		/// <returns></returns>
		public bool Connect(
			string serverAddress,
			string userName,
			string password)
		{
			// This overload always uses Basic authentication.
			return _systemInfo.Connect(serverAddress, userName, password, VideoOS.Sdk.SystemInformation.AuthenticationType.Basic);
		}

		/// <summary>
		/// Connects to XProtect using a Windows Security user and password.
		/// </summary>
		/// <returns></returns>
		public bool Connect()
		{
			return _systemInfo.Connect();
		}

		/// <summary>
		/// Disconnects from XProtect
		/// </summary>
		public void Disconnect()
		{
			_systemInfo.Disconnect();
		}
		#endregion

		#region IViewerStatus Members

		/// <summary>
		/// Gets or sets the time to play video.
		/// </summary>
		public System.DateTime Time
		{
			set { _timeControl.Time = value;  }
			get { return _timeControl.Time; }
		}

		/// <summary>
		/// Gets the systeminformation about the connected server
		/// </summary>
		public VideoOS.Sdk.SystemInformation.SystemInfo SystemInfo
		{
			get { return _systemInfo; }
		}

		/// <summary>
		/// A list of the cameras that are attached to the playback destination and therefore
		/// are being played
		/// </summary>
		public AttachedCameraCollection AttachedCameras
		{
			get
			{
				return this._attachedCameras;
			}
		}

		/// <summary>
		/// Plays video from the cameras for a specified time
		/// </summary>
		/// <param name="cameras">The cameras to play</param>
		/// <param name="time">The timestamp to seek to</param>
		public void Play(VideoOS.Sdk.SystemInformation.Camera[] cameras, DateTime time)
		{
			System.Windows.Forms.Cursor saveCursor = this.Cursor;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			_matrix.Items.Clear();

			// A null camera array throws here, after the grid has already been cleared.
			foreach (VideoOS.Sdk.SystemInformation.Camera camera in cameras)
			{
				VideoViewerMatrixItem item = new VideoViewerMatrixItem();
				item.Connect(this._systemInfo);
				item.SelectCamera(camera);
				_matrix.Items.Add(item);
			}
			if (_matrix.Items.Count > 0)
			{
				// Time is applied both before and after the grid is resized. Keep both assignments
				// around AutoSizeGrid.
				Time = time;
				_matrix.AutoSizeGrid();
				Time = time;
			}
			else
			{
				// Restored before the dialog so the wait cursor is not shown while the message is
				// up.
				this.Cursor = saveCursor;
				MessageBox.Show("No camera is attached to selected access point.");
			}
			this.Cursor = saveCursor;
		}

		/// <summary>
		/// Plays video from the camera with the specified id for a specified time
		/// </summary>
		/// <param name="cameraId">The camera to play</param>
		/// <param name="time">The timestamp to seek to</param>
		public void Play(string cameraId, DateTime time)
		{
			// Ids are separated by '|'. For example, "a|b" plays two cameras and "a" plays one. A
			// null cameraId throws.
			Play(cameraId.Split('|'), time);
		}

		/// <summary>
		/// Plays video from array of camera with the specified id for a specified time
		/// </summary>
		/// <param name="cameraIds">Array of camera ids to play</param>
		/// <param name="time">The timestamp to seek to</param>
		public void Play(string[] cameraIds, DateTime time)
		{
			VideoOS.Sdk.SystemInformation.Camera[] cameras = new VideoOS.Sdk.SystemInformation.Camera[0];
			// A null or empty list gives a zero-length array, which shows the "no camera" message
			// in Play.
			if (cameraIds != null && cameraIds.Length > 0)
			{
				cameras = new VideoOS.Sdk.SystemInformation.Camera[cameraIds.Length];
				int cIndex = 0;
				foreach (string cameraId in cameraIds)
				{
					// Each id is looked up as given, and the result goes into the same position in
					// the array.
					cameras[cIndex++] = _systemInfo.Cameras[cameraId];
				}
			}

			Play(cameras, time);
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this._timeControlPanel = new System.Windows.Forms.Panel();
			this._timeControl = new VideoOS.Sdk.UI.PlaybackTimeControl();
			this._splitter = new System.Windows.Forms.Splitter();
			this._matrixPanel = new System.Windows.Forms.Panel();
			this._matrix = new VideoOS.Sdk.UI.MatrixView();
			this._timeControlPanel.SuspendLayout();
			this._matrixPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _timeControlPanel
			// 
			this._timeControlPanel.Controls.Add(this._timeControl);
			this._timeControlPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this._timeControlPanel.Location = new System.Drawing.Point(0, 0);
			this._timeControlPanel.Name = "_timeControlPanel";
			this._timeControlPanel.Size = new System.Drawing.Size(285, 528);
			this._timeControlPanel.TabIndex = 0;
			// 
			// _timeControl
			// 
			this._timeControl.Dock = System.Windows.Forms.DockStyle.Top;
			this._timeControl.Location = new System.Drawing.Point(0, 0);
			this._timeControl.Name = "_timeControl";
			this._timeControl.Play = PlayState.Stop;
			this._timeControl.Size = new System.Drawing.Size(285, 227);
			this._timeControl.TabIndex = 0;
			this._timeControl.Time = new System.DateTime(2005, 4, 19, 11, 0, 17, 41);
			this._timeControl.ChangeTime += new PlaybackTimeControl.ChangeTimeEventHandler(this._timeControl_ChangeTime);
			this._timeControl.PreviousSequence += new System.EventHandler(this._timeControl_PreviousSequence);
			this._timeControl.FirstImage += new System.EventHandler(this._timeControl_FirstImage);
			this._timeControl.PreviousImage += new System.EventHandler(this._timeControl_PreviousImage);
			this._timeControl.NextSequence += new System.EventHandler(this._timeControl_NextSequence);
			this._timeControl.NextImage += new System.EventHandler(this._timeControl_NextImage);
			this._timeControl.LatestImage += new System.EventHandler(this._timeControl_LatestImage);
			// 
			// _splitter
			// 
			this._splitter.Location = new System.Drawing.Point(285, 0);
			this._splitter.Name = "_splitter";
			this._splitter.Size = new System.Drawing.Size(3, 528);
			this._splitter.TabIndex = 1;
			this._splitter.TabStop = false;
			// 
			// _matrixPanel
			// 
			this._matrixPanel.Controls.Add(this._matrix);
			this._matrixPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._matrixPanel.Location = new System.Drawing.Point(288, 0);
			this._matrixPanel.Name = "_matrixPanel";
			this._matrixPanel.Size = new System.Drawing.Size(448, 528);
			this._matrixPanel.TabIndex = 2;
			// 
			// _matrix
			// 
			this._matrix.BackColor = System.Drawing.Color.Transparent;
			this._matrix.Dock = System.Windows.Forms.DockStyle.Fill;
			this._matrix.GridSize = 1;
			this._matrix.Location = new System.Drawing.Point(0, 0);
			this._matrix.Name = "_matrix";
			this._matrix.Size = new System.Drawing.Size(448, 528);
			this._matrix.TabIndex = 0;
			// 
			// VideoViewControl
			// 
			this.Controls.Add(this._matrixPanel);
			this.Controls.Add(this._splitter);
			this.Controls.Add(this._timeControlPanel);
			this.Name = "VideoViewControl";
			this.Size = new System.Drawing.Size(736, 528);
			this._timeControlPanel.ResumeLayout(false);
			this._matrixPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void _timeControl_ChangeTime(object sender, ChangeTimeEventArgs e)
		{
			// Pushes the time control's current value to every image view in the grid.
			_matrix.ImageViews.Time = Time;
		}

		private void _timeControl_FirstImage(object sender, EventArgs e)
		{
			_matrix.ImageViews.Goto(GotoCommands.GotoStart);
		}

		private void _timeControl_LatestImage(object sender, EventArgs e)
		{
			_matrix.ImageViews.Goto(GotoCommands.GotoEnd);
		}

		private void _timeControl_NextImage(object sender, EventArgs e)
		{
			_matrix.ImageViews.Goto(GotoCommands.GotoNext);
		}

		private void _timeControl_NextSequence(object sender, EventArgs e)
		{
			_matrix.ImageViews.Goto(GotoCommands.GotoNextSequence);
		}

		private void _timeControl_PreviousImage(object sender, EventArgs e)
		{
			_matrix.ImageViews.Goto(GotoCommands.GotoPrevious);
		}

		/// <summary>
		/// Previous sequence setting time to sequence before current, i.e. going back in time
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _timeControl_PreviousSequence(object sender, EventArgs e)
		{
			_matrix.ImageViews.Goto(GotoCommands.GotoPreviousSequence);
		}

		#region ActiveX Extension Routines
		[ComRegisterFunction()]
		private static void ComRegister( System.Type t )
		{
			Register.ComRegister( t );
		}

		[ComUnregisterFunction()]
		private static void ComUnregister( System.Type t )
		{
			Register.ComUnregister( t );
		}
		#endregion
	}
}
