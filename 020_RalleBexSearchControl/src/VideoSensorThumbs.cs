/*
 * A dialog window that lets the user choose video sensors from the given sites and draw a
 * detection area or crossing line on a sensor's reference image. The constructor loads every
 * sensor into SensorsTree, fills SensorsFilteredList with the checked ones, and restores saved
 * drawings from DetectionAreas_ and LineCrossingAny_. Both are dictionaries keyed by sensor Id,
 * held in public fields, and rewritten when a drawing is accepted. Two radio buttons choose
 * between showing all sensors or only checked ones. AddSensors brings the list in line with that
 * choice, then RunFilter narrows it by the words in SensorsFilter. SensorSelectionChanged,
 * SensorPolygonChanged and SensorThumbsViewMode report what the user did.
 */
namespace RalleBex.SearchControl
{
    #region Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using PelnoNix.Client.Core.Controls;

    using log4net;

    using WSManager;

    using RalleBex.Data;

    using WPFUtils;

    using Site = RalleBex.Data.Site;

    #endregion

    public partial class VideoSensorThumbs : DialogWindow
    {
        #region Static Fields

        /// <summary>
        /// Receives the exceptions caught in the constructor and in DrawSensorDetectionArea.
        /// </summary>
        ILog s_log = LogManager.GetLogger(typeof(VideoSensorThumbs));

        /// <summary>
        /// Caption for the draw menu item. SetMenuTitle chooses between the area caption and the
        /// line caption.
        /// </summary>
        public static readonly DependencyProperty TitleDrawMenuProperty = DependencyProperty.Register(
            "TitleDrawMenu", typeof(string), typeof(VideoSensorThumbs), new UIPropertyMetadata());

        /// <summary>
        /// Sensors currently listed. RunFilter can replace the whole collection with a new
        /// instance, so readers should go through the property rather than keep an old reference.
        /// </summary>
        public static readonly DependencyProperty SensorsFilteredListProperty =
            DependencyProperty.Register(
                "SensorsFilteredList",
                typeof(ObservableCollection<VideoSensor>),
                typeof(VideoSensorThumbs),
                new UIPropertyMetadata());

        /// <summary>
        /// Search text. RunFilter lowercases it and splits it on single spaces into words that must
        /// all match.
        /// </summary>
        public static readonly DependencyProperty SensorsFilterProperty = DependencyProperty.Register(
            "SensorsFilter", typeof(string), typeof(VideoSensorThumbs), new UIPropertyMetadata());

        /// <summary>
        /// When false, filterObject accepts every sensor. Any key other than Enter in the search
        /// box sets it back to false.
        /// </summary>
        public static readonly DependencyProperty IsFilteredProperty = DependencyProperty.Register(
            "IsFiltered", typeof(bool), typeof(VideoSensorThumbs), new UIPropertyMetadata());

        #endregion

        #region Fields

        /// <summary>
        /// Sites whose sensors DrawSensorsDetectionArea walks to restore saved drawings.
        /// </summary>
        public ObservableCollection<Site> SiteList_;

        /// <summary>
        /// The two line rule types switch the dialog from drawing areas to drawing lines.
        /// </summary>
        private RuleType RuleType_;

        /// <summary>
        /// Saved detection areas per sensor Id. AddPolygon stores a copy of the sensor's areas, and
        /// DrawSensorDetectionArea reads them back.
        /// </summary>
        public Dictionary<uint, DetectionArea[]> DetectionAreas_;

        /// <summary>
        /// Saved line-crossing flag per sensor Id. It is restored only for sensors that also have
        /// an entry in DetectionAreas_.
        /// </summary>
        public Dictionary<uint, bool> LineCrossingAny_;

        #endregion

        #region Constructors and Destructors

        public VideoSensorThumbs(
            ObservableCollection<Site> sites,
            Dictionary<uint, DetectionArea[]> detectionAreas,
            Dictionary<uint, bool> lineCrossingAny_,
            RuleType ruleType,
            TelreTo system,
            SensorThumbsViewMode viewMode)
        {
            // Any exception during setup is logged and swallowed, so the window can still open
            // with only part of its state set.
            try
            {
                // Created first because the radio Checked handlers fired at the end of the
                // constructor call AddSensors, which reads this collection.
                SensorsFilteredList = new ObservableCollection<VideoSensor>();

                SiteList_ = sites;

                RuleType_ = ruleType;

                SensorSelectionChanged = false;

                DetectionAreas_ = detectionAreas;

                LineCrossingAny_ = lineCrossingAny_;

                SensorsFilter = String.Empty;

                IsFiltered = false;

                // Must run before SensorsTree, ListBoxSensors and the radio buttons are used
                // below, since those controls come from the markup.
                InitializeComponent();

                // Detached again in mainWindow_Closed.
                SensorsTree.OnSensorSelectionChanged += this.SensorsTree_OnSensorSelectionChanged;

                foreach (var site in sites)
                {
                    SensorsTree.Sites.Add(site);
                }

                ListBoxSensors.UnselectAll();

                SensorsTree.SetMaps(system.Maps);

                foreach (var site in sites)
                {
                    site.TelreTo = system;

                    foreach (var sensor in site.Sensors)
                    {
                        SensorsTree.Sensors.Add(sensor);

                        // Only checked sensors seed the list, which suits the selected-only view.
                        // Display All adds the rest later through AddSensors.
                        if (sensor.IsChecked == true)
                        {
                            SensorsTree.ChangeMapStatus(sensor);

                            SensorsFilteredList.Add(sensor);
                        }
                    }
                }

                // Runs after every sensor is in the tree, so each one can be matched to its saved
                // entry.
                DrawSensorsDetectionArea();

                system.Sites = sites;

                SensorsTree.TelreToList.Add(system);

                this.SetMenuTitle();

                // Setting IsChecked raises the matching Checked handler, which refills the list
                // and adds or removes context menu items. This comes last so those handlers see
                // the filled tree.
                if (viewMode == SensorThumbsViewMode.SelectedOnly)
                {
                    this.Radio_DisplaySelected.IsChecked = true;
                }
                else
                {
                    this.Radio_DisplayAll.IsChecked = true;
                }
            }
            catch (Exception excObj)
            {
                s_log.Error(excObj);
            }
        }

        void SensorsTree_OnSensorSelectionChanged(object sender, OnSensorSelectionChangedEventArgs args)
        {
            // Passing false refilters only if a search is already active. The flag tells the
            // caller that the selection changed.
            RunFilter(false);

            SensorSelectionChanged = true;
        }

        void SetMenuTitle()
        {
            TitleDrawMenu = Properties.Resources.CAPTION_DRAW_AREA;

            // Only the two line rule types change the caption. Every other rule keeps the area
            // caption.
            if (RuleType_ == RuleType.lineBottomToTop || RuleType_ == RuleType.lineTopToBottom)
            {
                TitleDrawMenu = Properties.Resources.CAPTION_DRAW_LINE;
            }

            MenuDrawArea.Header = TitleDrawMenu;
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void mainWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed && e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                this.DragMove();
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Set when the tree selection changes. It is never reset in this class.
        /// </summary>
        public bool SensorSelectionChanged { get; set; }

        /// <summary>
        /// Set only when a drawing window is closed with a true result.
        /// </summary>
        public bool SensorPolygonChanged { get; set; }

        public SensorThumbsViewMode SensorThumbsViewMode
        {
            get
            {
                // Read live from the radio buttons, so it reflects whatever the user left checked.
                return Radio_DisplaySelected.IsChecked == true ? SensorThumbsViewMode.SelectedOnly : SensorThumbsViewMode.All;
            }
        }

        public string TitleDrawMenu
        {
            get
            {
                return (string)GetValue(TitleDrawMenuProperty);
            }

            set
            {
                SetValue(TitleDrawMenuProperty, value);
            }
        }

        public string SensorsFilter
        {
            get
            {
                return (string)GetValue(SensorsFilterProperty);
            }

            set
            {
                SetValue(SensorsFilterProperty, value);
            }
        }

        public ObservableCollection<VideoSensor> SensorsFilteredList
        {
            get
            {
                return (ObservableCollection<VideoSensor>)GetValue(SensorsFilteredListProperty);
            }

            set
            {
                SetValue(SensorsFilteredListProperty, value);
            }
        }

        public bool IsFiltered
        {
            get
            {
                return (bool)GetValue(IsFilteredProperty);
            }

            set
            {
                SetValue(IsFilteredProperty, value);
            }
        }

        #endregion

        private void SensorVideo_Click(object sender, RoutedEventArgs e)
        {
            if (ListBoxSensors.SelectedItems == null || ListBoxSensors.SelectedItems.Count == 0)
            {
                return;
            }

            // When several items are selected, the last one in SelectedItems is the sensor that
            // gets drawn on.
            VideoSensor sensor = (VideoSensor)ListBoxSensors.SelectedItems[ListBoxSensors.SelectedItems.Count - 1];

            // Drawing needs a reference image. Without one, only an error message is shown.
            if (sensor.HasRefImage)
            {
                bool drawArea = true;
                switch (RuleType_)
                {
                    case RuleType.lineBottomToTop:
                    case RuleType.lineTopToBottom:
                        drawArea = false;
                        break;
                }

                ListBoxSensors.SelectedItems.Add(sensor);

                var drawWindow = new DrawDetectionAreaWindow(sensor, drawArea);
                // The saved dictionaries change only when the drawing window returns true.
                // Cancelling leaves them as they were.
                if (drawWindow.ShowDialog() == true)
                {
                    AddPolygon(sensor);
                    SaveCrossLineSettings(sensor);
                    SensorPolygonChanged = true;
                }
                // The selection is cleared so the next click starts from an empty selection.
                ListBoxSensors.UnselectAll();
            }
            else
            {
                UserMessage msgWin = new UserMessage(
                    ImageType.IMG_ERROR, Properties.Resources.CAPTION_DRAW_AREA, Properties.Resources.MSG_REF_IMAGE);
                msgWin.ShowDialog();
            }
        }

        /// <summary>
        /// Replaces the sensor's entry in DetectionAreas_ with an array copy of its current areas.
        /// If the sensor has no areas, the existing entry is left untouched. The dictionary is
        /// created on first use when none was passed in.
        /// </summary>
        private void AddPolygon(VideoSensor sensor)
        {
            if (sensor.DetectionAreas != null)
            {
                if (DetectionAreas_ == null)
                {
                    DetectionAreas_ = new Dictionary<uint, DetectionArea[]>();
                }

                if (DetectionAreas_.ContainsKey(sensor.Id))
                {
                    DetectionAreas_.Remove(sensor.Id);
                }

                if (sensor.DetectionAreas != null)
                {
                    DetectionAreas_.Add(sensor.Id, sensor.DetectionAreas.ToArray());
                }
                else
                {
                    DetectionAreas_.Add(sensor.Id, null);
                }
            }
        }

        /// <summary>
        /// Overwrites the sensor's saved line-crossing flag, creating the dictionary on first use.
        /// </summary>
        private void SaveCrossLineSettings(VideoSensor sensor)
        {
            if (LineCrossingAny_ == null)
            {
                LineCrossingAny_ = new Dictionary<uint, bool>();
            }

            if (LineCrossingAny_.ContainsKey(sensor.Id))
            {
                LineCrossingAny_.Remove(sensor.Id);
            }

                LineCrossingAny_.Add(sensor.Id, sensor.LinesCrossingAny);
        }

        /// <summary>
        /// Displays the saved area of interest for each sensor of each site.
        /// </summary>
        private void DrawSensorsDetectionArea()
        {
            foreach (Site site in SiteList_)
            {
                foreach (VideoSensor sensor in site.Sensors)
                {
                    DrawSensorDetectionArea(sensor);
                }
            }
        }

        /// <summary>
        /// This method draws the detection area of a sensor based on the saved detection area
        /// </summary>
        /// <param name="sensor">
        /// The sensor.
        /// </param>
        private void DrawSensorDetectionArea(VideoSensor sensor)
        {
            // With no saved areas at all, nothing is restored, including line-crossing flags.
            if (this.DetectionAreas_ == null)
            {
                return;
            }

            try
            {
                // Because dictionary keys are unique, this yields at most one value.
                var detectionAreaResult = from s in this.DetectionAreas_
                                          where s.Key == sensor.Id
                                          select s.Value;

                if (detectionAreaResult.Count() == 0)
                {
                    return;
                }

                var detectionArea = detectionAreaResult.First();

                // A saved entry only triggers a rebuild. The areas themselves are recomputed from
                // the sensor by DataUtils, then written back so the dictionary holds the fresh
                // copy.
                if (detectionArea != null)
                {
                    sensor.DetectionAreas = DataUtils.DrawSavedDetectionAreas(sensor, sensor.RefImageSize);

                    this.AddPolygon(sensor);
                }

                // This step is reached only when the sensor had an area entry. For example, a
                // sensor with Id 5 that has a line flag but no area entry returns at the Count
                // check above and keeps its current LinesCrossingAny.
                if (this.LineCrossingAny_ == null)
                {
                    return;
                }

                var lineCrossingAnyResult = from s in this.LineCrossingAny_ where s.Key == sensor.Id select s.Value;

                if (lineCrossingAnyResult.Count() == 0)
                {
                    return;
                }

                sensor.LinesCrossingAny = lineCrossingAnyResult.First();
            }
            catch (Exception excObj)
            {
                this.s_log.Error("DrawSensorDetectionArea error: ", excObj);
            }
        }

        /// <summary>
        /// Resets polygon, cross lines and detection areas for every sensor currently shown in the
        /// list box.
        /// </summary>
        private void ClearAreaOfInterest()
        {
            for (var i = 0; i < ListBoxSensors.Items.Count; i++)
            {
                ((VideoSensor)ListBoxSensors.Items[i]).Polygon = null;
                ((VideoSensor)ListBoxSensors.Items[i]).CrossLines = null;
                if (((VideoSensor)ListBoxSensors.Items[i]).DetectionAreas != null)
                {
                    ((VideoSensor)ListBoxSensors.Items[i]).DetectionAreas.Clear();
                }
            }
        }

        private void mainWindow_Closed(object sender, EventArgs e)
        {
            // Unsubscribing stops the tree from calling back into this closed window.
            this.SensorsTree.OnSensorSelectionChanged -= this.SensorsTree_OnSensorSelectionChanged;
        }

        private void mainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the listed sensors are counted. Sensors that are checked but filtered out of
            // view do not count.
            var countSelected =
                from s in SensorsFilteredList
                where s.IsChecked == true
                select s;

            // The warning does not cancel closing, because e.Cancel is never set.
            if (countSelected.Count() < 1)
            {
                UserMessage msgWin = new UserMessage(
                    ImageType.IMG_WARNING, Properties.Resources.CAPTION_WARNING, Properties.Resources.MSG_NO_SENSORS_SELECTED);
                msgWin.ShowDialog();
            }

            // Both collections are emptied while the window closes.
            SensorsTree.Sensors.Clear();

            SensorsFilteredList.Clear();
        }

        /// <summary>
        /// Rebuilds drawings and map status for checked sensors only, refilters, then removes the
        /// Select and Unselect items that Radio_DisplayAll_Checked appended.
        /// </summary>
        private void Radio_DisplaySelected_Checked(object sender, RoutedEventArgs e)
        {
            foreach (VideoSensor sensor in SensorsTree.Sensors)
            {
                if (sensor.IsChecked == true)
                {
                    sensor.DetectionAreas = DataUtils.DrawSavedDetectionAreas(
                        sensor, sensor.RefImageSize);

                    AddPolygon(sensor);

                    SensorsTree.ChangeMapStatus(sensor);
                }
            }

            this.RunFilter(false);

            if (CM_Sensors == null)
            {
                return;
            }

            // A menu with a single item has nothing appended to remove.
            if (CM_Sensors.Items.Count == 1)
            {
                return;
            }

            if (CM_Sensors.Items[1] != null)
            {
                ((MenuItem)CM_Sensors.Items[1]).Click -= mnu_Select_Click;
                // Removing the item at index 1 shifts the next item down to index 1, so the second
                // check below reaches the Unselect item.
                CM_Sensors.Items.RemoveAt(1);
            }

            if (CM_Sensors.Items[1] != null)
            {
                ((MenuItem)CM_Sensors.Items[1]).Click -= mnu_Unselect_Click;
                CM_Sensors.Items.RemoveAt(1);
            }
        }

        /// <summary>
        /// Rebuilds drawings for every sensor, refilters, and appends Select and Unselect items to
        /// the context menu. Each time this view is checked, one pair is added, and
        /// Radio_DisplaySelected_Checked removes one pair.
        /// </summary>
        private void Radio_DisplayAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (VideoSensor sensor in SensorsTree.Sensors)
            {
                sensor.DetectionAreas = DataUtils.DrawSavedDetectionAreas(
                    sensor, sensor.RefImageSize);

                AddPolygon(sensor);
            }

            this.RunFilter(false);

            MenuItem itemSelectAll = new MenuItem();
            itemSelectAll.Header = Properties.Resources.RES_SELECT;
            itemSelectAll.Click += mnu_Select_Click;
            CM_Sensors.Items.Add(itemSelectAll);

            MenuItem itemUnselectAll = new MenuItem();
            itemUnselectAll.Header = Properties.Resources.RES_UNSELECT;
            itemUnselectAll.Click += mnu_Unselect_Click;
            CM_Sensors.Items.Add(itemUnselectAll);
        }

        #region Filtering code
        /// <summary>
        /// A sensor passes only if its lowercased name contains every filter word. The words arrive
        /// already lowercased, so matching ignores case. For example, the filter "gate north"
        /// accepts "North Gate 2" but rejects "Gate 1". A null name fails any filter that has at
        /// least one word.
        /// </summary>
        public bool filterObject(VideoSensor sensor, List<string> filterStrings)
        {
            if (sensor == null)
            {
                return false;
            }

            if (!this.IsFiltered)
            {
                return true;
            }

            foreach (var filter in filterStrings)
            {
                var stringFound = false;
                //check the sensor's name
                if (sensor.Name != null && sensor.Name.ToLower().Contains(filter))
                {
                    stringFound = true;
                }

                if (!stringFound)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        private void mnu_Select_Click(object sender, RoutedEventArgs e)
        {
            // Checks every highlighted sensor, then clears the highlight.
            foreach (object someItem in ListBoxSensors.SelectedItems)
            {
                ((VideoSensor)someItem).IsChecked = true;
            }

            ListBoxSensors.UnselectAll();
        }

        /// <summary>
        /// Always brings the list back in line with the radio choice first. Only after that, and
        /// only if there is text and either a search is forced or a filter is already active, does
        /// it narrow the list and sort it by name.
        /// </summary>
        private void RunFilter(bool search)
        {
            // Re-adding first is what lets a filter widen again. For example, in the all view with
            // 10 sensors and 3 matching, the next run puts the 7 missing sensors back before
            // filtering.
            this.AddSensors();

            // search filter
            if (!String.IsNullOrEmpty(this.SensorsFilter))
            {
                var filterStrings = this.SensorsFilter.ToLower().Split(' ').ToList<string>();
                if (filterStrings.Count == 1 && String.IsNullOrEmpty(filterStrings[0]))
                {
                    return;
                }

                if (search || this.IsFiltered)
                {
                    this.IsFiltered = true;

                    // A new collection replaces the old one rather than being changed in place.
                    this.SensorsFilteredList = new ObservableCollection<VideoSensor>(
                        this.SensorsFilteredList.Where(c => this.filterObject(c, filterStrings)).OrderBy(c => c.Name));
                }
            }
        }

        /// <summary>
        /// add sensors
        /// // select only or all
        /// </summary>
        private void AddSensors()
        {
            // The radio button is null until InitializeComponent has run.
            if (this.Radio_DisplayAll == null)
            {
                return;
            }

            // In the all view, equal counts mean every sensor is already listed, so the loop is
            // skipped.
            if (this.Radio_DisplayAll.IsChecked == true && SensorsFilteredList.Count == SensorsTree.Sensors.Count)
            {
                return;
            }

            foreach (VideoSensor sensor in this.SensorsTree.Sensors)
            {
                // The all view only adds sensors and never removes any. The selected view adds
                // checked sensors that are missing and removes unchecked sensors that are present.
                if (Radio_DisplayAll.IsChecked == true)
                {
                    if (!SensorsFilteredList.Contains(sensor))
                    {
                        SensorsFilteredList.Add(sensor);
                    }
                }
                else
                    if (sensor.IsChecked == true && !SensorsFilteredList.Contains(sensor))
                {
                    SensorsFilteredList.Add(sensor);
                }
                else
                        if (sensor.IsChecked == false && SensorsFilteredList.Contains(sensor))
                {
                    SensorsFilteredList.Remove(sensor);
                }
            }
        }

        private void mnu_Unselect_Click(object sender, RoutedEventArgs e)
        {
            // Unchecks every highlighted sensor, then clears the highlight.
            foreach (object someItem in ListBoxSensors.SelectedItems)
            {
                ((VideoSensor)someItem).IsChecked = false;
            }

            ListBoxSensors.UnselectAll();
        }

        private void PreviewSearchKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //run search if enter clicked
            //check if user cleared the search criteria
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter forces a filtered search.
                this.SearchCommand(this, new RoutedEventArgs());
            }
            else
            {
                // Any other key turns filtering off, so a later selection change will not narrow
                // the list until Enter is pressed again.
                this.IsFiltered = false;
            }
        }

        private void SearchKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //show all if use cleared search
            if (String.IsNullOrEmpty(this.SensorsFilter))
            {
                this.AddSensors();
            }
        }

        //filter search
        public void SearchCommand(object sender, RoutedEventArgs e)
        {
            // Passing true forces filtering even when IsFiltered is false.
            this.RunFilter(true);
        }

        //clear filter
        public void ClearFilterCommand(object sender, RoutedEventArgs e)
        {
            // With empty text, RunFilter only refills the list through AddSensors. IsFiltered is
            // then turned off.
            this.SensorsFilter = String.Empty;
            this.RunFilter(true);
            this.IsFiltered = false;
        }
    }
}
