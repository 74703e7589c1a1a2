/*
 * Dialog for choosing a name and a description under which to save search results. The caller
 * passes existing entries as Search_Results, and picking one in the combo box copies its
 * description into SearchResultDesc. Save checks that the entered name is not empty and is
 * accepted by DataUtils.CheckAvailableFileName. It then stores the name and description and closes
 * with DialogResult true, while Cancel closes with false. Callers read SearchResultsFileName and
 * SearchResultsDescription once the dialog returns true.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using RalleBex.Data;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for SaveSearchResultsWindow.xaml
    /// </summary>
    public partial class SaveSearchResultsWindow : PelnoNix.Client.Core.Controls.DialogWindow
    {
        /// <summary>
        /// Filled by a successful save or through the public setters, and null otherwise.
        /// </summary>
        string SearchResultsFileName_;
        string SearchResultsDescription_;

        public static readonly DependencyProperty Search_ResultsProperty = DependencyProperty.Register("Search_Results", typeof(ObservableCollection<SearchResultInfo>), typeof(SaveSearchResultsWindow), new UIPropertyMetadata());
        public static readonly DependencyProperty SearchResultDescProperty =
           DependencyProperty.Register("SearchResultDesc", typeof(string), typeof(SaveSearchResultsWindow), new UIPropertyMetadata());

        public SaveSearchResultsWindow(ObservableCollection<SearchResultInfo> searchResultsInfo)
        {
            InitializeComponent();
            this.Search_Results = searchResultsInfo;
        }

        public ObservableCollection<SearchResultInfo> Search_Results
        {
            get { return (ObservableCollection<SearchResultInfo>)base.GetValue(Search_ResultsProperty); }
            set { base.SetValue(Search_ResultsProperty, value); }
        }

        public string SearchResultDesc
        {
            get { return (string)base.GetValue(SearchResultDescProperty); }
            set { base.SetValue(SearchResultDescProperty, value); }
        }

        public string SearchResultsFileName
        {
            get { return SearchResultsFileName_; }
            set { SearchResultsFileName_ = value; }
        }

        public string SearchResultsDescription
        {
            get { return SearchResultsDescription_; }
            set { SearchResultsDescription_ = value; }
        }

        private void bt_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void bt_SaveSearchResult_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order, empty name first. Each failure shows a warning, puts focus
            // back on the combo box and returns with the dialog still open and DialogResult unset.
            if (cb_SearchResults.Text == string.Empty)
            {
                WPFUtils.UserMessage u = new WPFUtils.UserMessage(WPFUtils.ImageType.Warning, Properties.Resources.CAPTION_SAVE_RESULT, Properties.Resources.MSG_SAVE_RESULT);
                u.ShowDialog();
                cb_SearchResults.Focus();
                return;
            }
           
            if (!DataUtils.CheckAvailableFileName(cb_SearchResults.Text))
            {
                WPFUtils.UserMessage u = new WPFUtils.UserMessage(WPFUtils.ImageType.Warning, Properties.Resources.CAPTION_FILE_NAME_ERROR, Properties.Resources.MSG_FILE_NAME_ERROR);
                u.ShowDialog();
                cb_SearchResults.Focus();
                return;
            }
            
            // The combo box's text is used, so a newly typed name and a selected existing one are
            // handled alike.
            SearchResultsFileName_ = cb_SearchResults.Text;
            SearchResultsDescription_ = tb_SearchResultDescription.Text;

            this.DialogResult = true;
            Close();
        }

        private void cb_SearchResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. Otherwise it indexes Search_Results
            // directly, so the combo box's items must be in the same order as that collection.
            if (cb_SearchResults.SelectedIndex != -1)
            {
                SearchResultDesc = Search_Results[cb_SearchResults.SelectedIndex].SearchResultDescription;
            }
        }
    }
}
