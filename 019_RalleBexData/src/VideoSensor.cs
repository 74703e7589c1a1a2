/*
 * Wraps a gateway video sensor as a WPF DependencyObject that views can bind to. Most state lives
 * in registered dependency properties whose wrappers call GetValue and SetValue, while a few flags
 * and search details are plain fields or auto-properties with no change notification. The gateway
 * constructor copies identity, stream, agent, site and capability values and derives the camera
 * type. Setting IsChecked to true or false recounts the checked sensors of the owning Site and
 * sets that site's tri-state IsChecked, so Site must be assigned and must list this sensor for the
 * parent to follow it.
 */
using System;
using System.Collections.Generic;
using WSManager;
using System.Linq;
using System.Windows;

using WSManager.ViGateway;
using System.Collections.ObjectModel;
using RalleBex;
using System.Windows.Media.Media3D;

namespace RalleBex.Data
{
    public class VideoSensor : DependencyObject, IVideoSensor
    {
        /// <summary>
        /// Plain public fields, not dependency properties, so bound views are not told when these
        /// change.
        /// </summary>
        public bool MoreEventsAvailable;
        public bool SearchCompleted;

        #region VideoSensor Constructors

        /// <summary>
        /// Leaves Id, Name and the other dependency properties at their type defaults (0, false or
        /// null). Setting IsChecked here runs OnIsCheckedChanged, but Site is still null, so no
        /// site is touched.
        /// </summary>
        public VideoSensor()
        {
            // Both constructors start the reference image size at 120 by 90; the registered
            // default would be an empty Size.
            RefImageSize = new Size(120, 90);
            IsChecked = false;
            IsSelected = false;
            IsDummySensor = false;
        }

        /// <summary>
        /// Reads every value from sensor, so it must not be null. Site is not set here, so the
        /// IsChecked assignment below changes only this sensor.
        /// </summary>
        public VideoSensor(WSManager.ViGateway.VideoSensor sensor)
        {
            Id = sensor.Id;
            Name = sensor.Name;
            SourceStreamInfo = sensor.SourceStreamInfo;
            RefImageSize = new Size(120, 90);
            AgentId = sensor.AgentId;
            SiteId = sensor.SiteId;
            IsChecked = false;
            IsSelected = false;
            // A gateway sensor starts licensed; HasBILicense and HasMetadata are not set and stay
            // false.
            HasLicense = true;
            // MinValue stands for no offline search start, matching IsOfflineSearch being false.
            OfflineSearchStartTime = DateTime.MinValue;
            GarsaRenEnabled = sensor.MetadataRecordingEnable;
            BIEnabled = sensor.EnableBI;
            HasCalibration = sensor.HasCalibration;
            IsOfflineSearch = false;
            VmsId = sensor.VmsId;
            // Panoramic is checked first, so a sensor flagged both panoramic and overhead becomes
            // Panoramic; with neither flag it is Angled. Thermal is never chosen here.
            if (sensor.PanoramicState)
                Camera_Type = CameraType.Panoramic;
            else if (sensor.Overhead)
                Camera_Type = CameraType.Overhead;
            else
                Camera_Type = CameraType.Angled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// HasRefImage and IsMapped are auto-properties, so setting them raises no dependency
        /// property change.
        /// </summary>
        public bool HasRefImage
        { get; set; }

        public bool IsMapped { get; set; }

        public bool IsOfflineSearch { get; set; }
        public DateTime OfflineSearchStartTime { get; set; }

        public uint SiteId { get; set; }
        /// <summary>
        /// The owning site, which OnIsCheckedChanged reads to update the site's check state; null
        /// means no site update.
        /// </summary>
        public Site Site { get; set; }

        public CameraType Camera_Type { get; set; }

        public uint AMPPort { get; set; }

        public int VmsId { get; set; }
        public bool IsDummySensor { get; set; }

        /// <summary>
        /// Neither constructor creates this list, so it is null until a caller assigns one.
        /// </summary>
        public List<ReferencePointsPair> ReferencePoints { get; set; }

        public System.Windows.Point[] MapPolygon { get; set; }


        /// <summary>
        /// Registered with UIPropertyMetadata and no default value, so reading it before any set
        /// gives false; the other plain registrations behave the same way for their types.
        /// </summary>
        public static readonly DependencyProperty LinesCrossingAnyProperty =
            DependencyProperty.Register("LinesCrossingAny", typeof(bool), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty DetectionAreasProperty =
            DependencyProperty.Register("DetectionAreas", typeof(ObservableCollection<DetectionArea>), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty RefImageSizeProperty =
            DependencyProperty.Register("RefImageSize", typeof(Size), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty PolygonProperty =
            DependencyProperty.Register("Polygon", typeof(Polygon), typeof(VideoSensor), new UIPropertyMetadata());


        public static readonly DependencyProperty ReferenceImageProperty =
            DependencyProperty.Register("ReferenceImage", typeof(byte[]), typeof(VideoSensor), new UIPropertyMetadata());


        public static readonly DependencyProperty IdProperty =
            DependencyProperty.Register("Id", typeof(uint), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty SourceStreamInfoProperty =
            DependencyProperty.Register("SourceStreamInfo", typeof(string), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty CrossLinesProperty =
            DependencyProperty.Register("CrossLines", typeof(QuerySensorLineCross[]), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty AgentIdProperty =
            DependencyProperty.Register("AgentId", typeof(uint), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(VideoSensor), new UIPropertyMetadata());

        /// <summary>
        /// Unlike the other properties, this is nullable, defaults to null, asks for a re-render
        /// when it changes, and calls OnIsCheckedChanged.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(VideoSensor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnIsCheckedChanged));

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty HasCalibrationProperty =
            DependencyProperty.Register("HasCalibration", typeof(bool), typeof(VideoSensor), new UIPropertyMetadata());
        public static readonly DependencyProperty HasMetadataProperty =
          DependencyProperty.Register("HasMetadata", typeof(bool), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty GarsaRenEnabledProperty =
          DependencyProperty.Register("GarsaRenEnabled", typeof(bool), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty HasLicenseProperty =
         DependencyProperty.Register("HasLicense", typeof(bool), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty AgentDeviceProperty =
         DependencyProperty.Register("AgentDevice", typeof(string), typeof(VideoSensor), new UIPropertyMetadata());

        public static readonly DependencyProperty BIEnabledProperty = DependencyProperty.Register("BIEnabled", typeof(bool), typeof(VideoSensor), new UIPropertyMetadata());
        public static readonly DependencyProperty HasBILicenseProperty = DependencyProperty.Register("HasBILicense", typeof(bool), typeof(VideoSensor), new UIPropertyMetadata());

        public bool LinesCrossingAny
        {
            get { return (bool)GetValue(LinesCrossingAnyProperty); }
            set { SetValue(LinesCrossingAnyProperty, value); }
        }

        public QuerySensorLineCross[] CrossLines
        {
            get { return (QuerySensorLineCross[])GetValue(CrossLinesProperty); }
            set { SetValue(CrossLinesProperty, value); }
        }

        public byte[] ReferenceImage
        {
            get { return (byte[])GetValue(ReferenceImageProperty); }
            set { SetValue(ReferenceImageProperty, value); }
        }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string SourceStreamInfo
        {
            get { return (string)GetValue(SourceStreamInfoProperty); }
            set { SetValue(SourceStreamInfoProperty, value); }
        }

        public uint Id
        {
            get { return (uint)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        /// <summary>
        /// Returns null when Name was never set, as on a default-constructed sensor.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public Polygon Polygon
        {
            get { return (Polygon)GetValue(PolygonProperty); }
            set { SetValue(PolygonProperty, value); }
        }

        public ObservableCollection<DetectionArea> DetectionAreas
        {
            get { return (ObservableCollection<DetectionArea>)GetValue(DetectionAreasProperty); }
            set { SetValue(DetectionAreasProperty, value); }
        }

        public Size RefImageSize
        {
            get { return (Size)GetValue(RefImageSizeProperty); }
            set { SetValue(RefImageSizeProperty, value); }
        }

        public uint AgentId
        {
            get { return (uint)GetValue(AgentIdProperty); }
            set { SetValue(AgentIdProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// WPF calls this after IsChecked holds its new value, so the count below already includes
        /// this sensor. A null value skips the update, so a sensor turned indeterminate leaves the
        /// site as it was. Example: a site of 3 sensors with 2 checked becomes null, with 3 checked
        /// true, and with 0 checked false.
        /// </summary>
        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool? isChecked = (bool?)e.NewValue;

            if (isChecked != null && ((VideoSensor)d).Site != null)
            {
                int count = 0;

                foreach (var sensor in ((VideoSensor)d).Site.Sensors)
                {
                    var checkedValue = sensor.IsChecked;

                    // Counts only sensors that are explicitly true; false and null add nothing.
                    if (checkedValue == true && checkedValue != null)
                        count++;
                }

                // This test comes first, so a site whose Sensors list is empty is set to false
                // rather than true.
                if (count == 0)
                    ((VideoSensor)d).Site.IsChecked = false;
                else if (count == ((VideoSensor)d).Site.Sensors.Count)
                    ((VideoSensor)d).Site.IsChecked = true;
                else
                    ((VideoSensor)d).Site.IsChecked = null;
            }
        }

        /// <summary>
        /// Taken from the gateway sensor by the second constructor; false otherwise.
        /// </summary>
        public bool HasCalibration
        {
            get { return (bool)GetValue(HasCalibrationProperty); }
            set { SetValue(HasCalibrationProperty, value); }
        }

        public bool HasMetadata
        {
            get { return (bool)GetValue(HasMetadataProperty); }
            set { SetValue(HasMetadataProperty, value); }
        }

        /// <summary>
        /// Set from the gateway's MetadataRecordingEnable value by the second constructor.
        /// </summary>
        public bool GarsaRenEnabled
        {
            get { return (bool)GetValue(GarsaRenEnabledProperty); }
            set { SetValue(GarsaRenEnabledProperty, value); }
        }

        public bool HasLicense
        {
            get { return (bool)GetValue(HasLicenseProperty); }
            set { SetValue(HasLicenseProperty, value); }
        }

        /// <summary>
        /// No constructor sets it, so it stays null until assigned.
        /// </summary>
        public string AgentDevice
        {
            get { return (string)GetValue(AgentDeviceProperty); }
            set { SetValue(AgentDeviceProperty, value); }
        }

        /// <summary>
        /// Set from the gateway's EnableBI value, separate from HasBILicense, which no constructor
        /// sets.
        /// </summary>
        public bool BIEnabled
        {
            get { return (bool)GetValue(BIEnabledProperty); }
            set { this.SetValue(BIEnabledProperty, value); }
        }

        public bool HasBILicense
        {
            get { return (bool)GetValue(HasBILicenseProperty); }
            set { SetValue(HasBILicenseProperty, value); }
        }
        #endregion
    }
}
