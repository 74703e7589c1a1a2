/*
 * Keeps a WPF list of view-mode captions in one of two layouts and turns the list's selected index
 * into a ResultsDisplayMode. The full layout holds thumbnails, statistics, target path, heat map
 * and video summary at indices 0 to 4, so an index casts straight to a mode. The reduced layout
 * holds only thumbnails and video summary, so index 1 is shifted by 3 to reach 4. The add and
 * remove methods rebuild the collection and restore the selection with the same shift. The
 * selection handler and SelectedMode both find the current layout by checking which captions are
 * present.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for ViewModeSelectionControl.xaml
    /// </summary>
    public partial class ViewModeSelectionControl : UserControl
    {
        /// <summary>
        /// Registered without a default value, so the constructor gives each control its own
        /// collection and fills it before InitializeComponent runs.
        /// </summary>
        public static readonly DependencyProperty ViewModeCaptionListProperty = DependencyProperty.Register(
            "ViewModeCaptionList", typeof(System.Collections.ObjectModel.ObservableCollection<CaptionManager>),
            typeof(ViewModeSelectionControl), new UIPropertyMetadata());

        /// <summary>
        /// Raised from the ListBox selection handler only when a handler is attached and an item is
        /// selected.
        /// </summary>
        public event DisplayModeChangedEventHandler DisplayModeChanged;

        public ViewModeSelectionControl()
        {
            this.ViewModeCaptionList = new System.Collections.ObjectModel.ObservableCollection<CaptionManager>();
            this.ViewModeCaptionList.Add(new CaptionManager(Properties.Resources.CAPTION_EVENT_THUBNAILS, Properties.Resources.IconThumbs, false));
            this.ViewModeCaptionList.Add(new CaptionManager(Properties.Resources.CAPTION_STATISTICS_REPORT, Properties.Resources.IconStat, true));
            // The count is 2 here, so this appends target path, heat map and video summary at
            // indices 2 to 4.
            AddVideoSummaryAndPath();
            InitializeComponent();
        }

        void ListBox_ViewModeSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DisplayModeChanged != null)
            {
                int selectedIndex = this.ListBox_ViewModeSelection.SelectedIndex;

                // -1 means no selection, for example after the selected item is removed from the
                // collection; no event is raised then.
                if (selectedIndex == -1)
                    return;

                // The reduced layout is detected when all three captions are absent; there index
                // 1, video summary, becomes 4.
                if (!ContainsCaption(Properties.Resources.CAPTION_STATISTICS_REPORT) && !ContainsCaption(Properties.Resources.CAPTION_TARGET_PATH)
                    && !ContainsCaption(Properties.Resources.CAPTION_HEATMAP))
                {
                    if (selectedIndex > 0)
                    {
                        selectedIndex += 3;
                    }
                }
                DisplayModeChangedEventsArgs display_mode_change_event_args = new DisplayModeChangedEventsArgs((ResultsDisplayMode)selectedIndex);

                this.DisplayModeChanged(this, display_mode_change_event_args);
            }
        }

        public void RemoveVideoSummaryAndPath()
        {
            // Removes from the end backward, so each removal leaves the lower indices unchanged;
            // the five-item list becomes thumbnails and statistics.
            if (this.ViewModeCaptionList.Count > 2)
            {
                this.ViewModeCaptionList.RemoveAt(4);
                this.ViewModeCaptionList.RemoveAt(3);
                this.ViewModeCaptionList.RemoveAt(2);
            }
        }

        public void AddVideoSummaryAndPath()
        {
            // The count guard keeps repeated calls from appending a second set. Callers holding
            // the two-item reduced layout first replace its index 1, so video summary is not
            // listed twice.
            if (this.ViewModeCaptionList.Count < 3)
            {
                this.ViewModeCaptionList.Add(new CaptionManager(Properties.Resources.CAPTION_TARGET_PATH, Properties.Resources.IconPath, true));
                this.ViewModeCaptionList.Add(new CaptionManager(Properties.Resources.CAPTION_HEATMAP, Properties.Resources.IconHeatMap, true));
                this.ViewModeCaptionList.Add(new CaptionManager(Properties.Resources.CAPTION_VIDEO_SUMMARY, Properties.Resources.IconVideo, true));
            }
        }

        public void AddViews()
        {
            // Read before the collection changes, because removing the selected item clears the
            // ListBox selection.
            int selectedIndex = this.ListBox_ViewModeSelection.SelectedIndex;
            bool movedVideoSummary = false;
            if (this.ViewModeCaptionList.Count < 3)
            {
                // With fewer than three items and video summary present, it sits at index 1. It is
                // dropped and statistics appended, so the next call puts video summary back at
                // index 4.
                if(ContainsCaption(Properties.Resources.CAPTION_VIDEO_SUMMARY))
                {
                    movedVideoSummary = true;
                    this.ViewModeCaptionList.RemoveAt(1);
                    this.ViewModeCaptionList.Add(new CaptionManager(Properties.Resources.CAPTION_STATISTICS_REPORT, Properties.Resources.IconStat, true));
                }
            }
            AddVideoSummaryAndPath();
            // Example: video summary selected at index 1 becomes 4 after the rebuild, while
            // thumbnails at 0 stays 0.
            if (movedVideoSummary && selectedIndex > 0)
            {
                selectedIndex += 3;
            }
            // Assigning SelectedIndex raises SelectionChanged when the value differs, which
            // reports the restored mode through DisplayModeChanged.
            this.ListBox_ViewModeSelection.SelectedIndex = selectedIndex;
        }

        public void RemovePathHeatMapStatisticsViews()
        {
            if (ContainsCaption(Properties.Resources.CAPTION_STATISTICS_REPORT) && ContainsCaption(Properties.Resources.CAPTION_TARGET_PATH)
                && ContainsCaption(Properties.Resources.CAPTION_HEATMAP))
            {
                int selectedIndex = this.ListBox_ViewModeSelection.SelectedIndex;
                // Each RemoveAt(1) takes the item that shifted down into index 1: statistics, then
                // target path, then heat map. This leaves thumbnails and video summary.
                this.ViewModeCaptionList.RemoveAt(1);
                this.ViewModeCaptionList.RemoveAt(1);
                this.ViewModeCaptionList.RemoveAt(1);
                // A selection on a removed view falls back to thumbnails, and 4 (video summary)
                // moves to its index 1 in the two-item list.
                if (selectedIndex > 0 && selectedIndex < 4)
                {
                    selectedIndex = 0;
                }
                else if (selectedIndex == 4)
                {
                    selectedIndex = 1;
                }
                
                this.ListBox_ViewModeSelection.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// Rebuilds the full list from the two-item form; the selection is read before rebuilding,
        /// and its old index 1 maps to 4.
        /// </summary>
        public void AddPathHeatMapStatisticsViews()
        {
            if (!ContainsCaption(Properties.Resources.CAPTION_STATISTICS_REPORT) && !ContainsCaption(Properties.Resources.CAPTION_TARGET_PATH)
                && !ContainsCaption(Properties.Resources.CAPTION_HEATMAP))
            {
                int selectedIndex = this.ListBox_ViewModeSelection.SelectedIndex;
                // Replaces video summary at index 1 with statistics. AddVideoSummaryAndPath then
                // sees two items and appends target path, heat map and video summary, restoring
                // indices 0 to 4.
                this.ViewModeCaptionList.RemoveAt(1);
                this.ViewModeCaptionList.Insert(1, new CaptionManager(Properties.Resources.CAPTION_STATISTICS_REPORT, Properties.Resources.IconStat, true));
                AddVideoSummaryAndPath();
                if (selectedIndex > 0)
                {
                    selectedIndex += 3;
                }
                this.ListBox_ViewModeSelection.SelectedIndex = selectedIndex;
            }
        }

        private bool ContainsCaption(string caption)
        {
            foreach(CaptionManager manager in this.ViewModeCaptionList)
            {
                // Matches by substring through string.Contains, not by equality, so a caption that
                // contains another caption's text also counts as present.
                if (manager.Caption.Contains(caption))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The getter maps index 1 of the two-item list to video summary and otherwise casts the
        /// raw index to a mode.
        /// </summary>
        public ResultsDisplayMode SelectedMode
        {
            get
            {
                int selectedIndex = ListBox_ViewModeSelection.SelectedIndex;
                if (selectedIndex > 0 && !ContainsCaption(Properties.Resources.CAPTION_STATISTICS_REPORT) && !ContainsCaption(Properties.Resources.CAPTION_TARGET_PATH)
                    && !ContainsCaption(Properties.Resources.CAPTION_HEATMAP))
                {
                    selectedIndex += 3;
                }
                return ((ResultsDisplayMode)selectedIndex);
            }
            set
            {
                if (!ContainsCaption(Properties.Resources.CAPTION_STATISTICS_REPORT) && !ContainsCaption(Properties.Resources.CAPTION_TARGET_PATH) &&
                    !ContainsCaption(Properties.Resources.CAPTION_HEATMAP))
                {
                    // In the reduced layout video summary sits at index 1, not at its mode value.
                    // Any other value is assigned as its raw index.
                    if (value == ResultsDisplayMode.VideoSummary)
                    {
                        ListBox_ViewModeSelection.SelectedIndex = 1;
                        return;
                    }
                }
                ListBox_ViewModeSelection.SelectedIndex = (int)value;                
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<CaptionManager> ViewModeCaptionList
        {
            get
            {
                // Returns the collection the constructor assigned unless a caller or binding has
                // replaced it through the setter.
                return ((System.Collections.ObjectModel.ObservableCollection<CaptionManager>)(this.GetValue(ViewModeCaptionListProperty)));
            }
            set
            {
                this.SetValue(ViewModeCaptionListProperty, value);
            }
        }
    }

    public class DisplayModeChangedEventsArgs : EventArgs
    {
        public DisplayModeChangedEventsArgs(ResultsDisplayMode mode)
        {
            DisplayMode = mode;
        }

        public ResultsDisplayMode DisplayMode { get; set; }
    }
}
