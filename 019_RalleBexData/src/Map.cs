/*
 * Holds one map for data binding: its id, name, raw image bytes, image size, reference points and
 * the video sensors placed on it. Copy transfers part of this data from another map.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace RalleBex.Data
{
	public class Map : DependencyObject
	{
		#region Properties

		public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
			"IsChecked", typeof(bool), typeof(Map), new UIPropertyMetadata());

		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}

		public static readonly DependencyProperty MapIdProperty = DependencyProperty.Register(
			"MapId", typeof(UInt32), typeof(Map), new UIPropertyMetadata());

		public UInt32 MapId
		{
			get { return (UInt32)GetValue(MapIdProperty); }
			set { SetValue(MapIdProperty, value); }
		}

		public static readonly DependencyProperty MapNameProperty = DependencyProperty.Register(
			"MapName", typeof(string), typeof(Map), new UIPropertyMetadata());

		public string MapName
		{
			get { return (string)GetValue(MapNameProperty); }
			set { SetValue(MapNameProperty, value); }
		}

		public static readonly DependencyProperty MapImageProperty = DependencyProperty.Register(
			"MapImage", typeof(byte[]), typeof(Map), new UIPropertyMetadata());

		/// <summary>
		/// Stored as raw bytes. Decoding is left to the consumer.
		/// </summary>
		public Byte[] MapImage
		{
			get { return (Byte[])GetValue(MapImageProperty); }
			set { SetValue(MapImageProperty, value); }
		}

		public static readonly DependencyProperty MapSensorsProperty = DependencyProperty.Register(
			"MapSensors", typeof(ObservableCollection<IVideoSensor>), typeof(Map), new UIPropertyMetadata());

		/// <summary>
		/// The constructor creates this collection empty, so it is not null unless it is set to
		/// null later.
		/// </summary>
		public ObservableCollection<IVideoSensor> MapSensors
		{
			get { return (ObservableCollection<IVideoSensor>)GetValue(MapSensorsProperty); }
			set { SetValue(MapSensorsProperty, value); }
		}

		public static readonly DependencyProperty MapImageSizeProperty = DependencyProperty.Register(
			"MapImageSize", typeof(Size), typeof(Map), new UIPropertyMetadata());

		public Size MapImageSize
		{
			get { return (Size)GetValue(MapImageSizeProperty); }
			set { SetValue(MapImageSizeProperty, value); }
		}

		public static readonly DependencyProperty MapReferencePointsProperty = DependencyProperty.Register(
			"MapReferencePoints", typeof(PathGeometry), typeof(Map), new UIPropertyMetadata());

		/// <summary>
		/// Held as a PathGeometry. Nothing in this class fills it.
		/// </summary>
		public PathGeometry MapReferencePoints
		{
			get { return (PathGeometry)GetValue(MapReferencePointsProperty); }
			set { SetValue(MapReferencePointsProperty, value); }
		}
		#endregion Properties

		#region Constructors

		public Map()
		{
			MapSensors = new ObservableCollection<IVideoSensor>();
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Copies only the id, name, image and sensors. IsChecked, MapImageSize and
		/// MapReferencePoints keep their current values. The image array is shared by reference,
		/// and the sensor list is a new collection holding the same sensor objects. If
		/// map.MapSensors is null, ToArray throws ArgumentNullException.
		/// </summary>
		public void Copy(Map map)
		{
			MapId = map.MapId;
			MapName = map.MapName;
			MapImage = map.MapImage;
			MapSensors = new ObservableCollection<global::RalleBex.Data.IVideoSensor>(map.MapSensors.ToArray());
		}

		#endregion Public Methods
	}
}
