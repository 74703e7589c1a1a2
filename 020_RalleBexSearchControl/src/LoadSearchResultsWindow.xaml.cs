/*
 * A dialog that lists search results from a collection handed in by the caller. Delete gathers the
 * IDs of the selected rows into an array and raises SearchResultDeleted with it. The window
 * neither removes those rows nor closes; what happens next is left to the event's subscribers.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using RalleBex.Data;
using WPFUtils;
using RalleBex.SearchControl.Properties;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for LoadSearchResultsWindow.xaml
    /// </summary>
    public partial class LoadSearchResultsWindow : PelnoNix.Client.Core.Controls.DialogWindow
    {
        public static readonly DependencyProperty SearchResultsListProperty =
           DependencyProperty.Register("SearchResultsList",
           typeof(ObservableCollection<SearchResultInfo>),
           typeof(LoadSearchResultsWindow), new UIPropertyMetadata());
       
        // declare the event handler
        public delegate void SearchResultDeletedHandler(object sender, SearchResultDeletedEventArgs args);

        // declare actual event
        public event SearchResultDeletedHandler SearchResultDeleted;

        /// <summary>
        /// The collection reference is stored as given, so changes the caller makes to it show in
        /// the list.
        /// </summary>
        public LoadSearchResultsWindow(ObservableCollection<SearchResultInfo> searchResults)
        {
            InitializeComponent();
            SearchResultsList = searchResults;          
        }

        public ObservableCollection<SearchResultInfo> SearchResultsList
        {
            get { return (ObservableCollection<SearchResultInfo>)GetValue(SearchResultsListProperty); }
            set { SetValue(SearchResultsListProperty, value); }
        }

        private void bt_DeleteQuery_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the user is warned and the method stops, so the event is never
            // raised with an empty array.
            if (SearchResultList_.SelectedItems.Count == 0)
            {
                UserMessage msg = new UserMessage(ImageType.Warning, Properties.Resources.CAPTION_SELECT_RESULT, Properties.Resources.MSG_SELECT_RESULT);
                msg.ShowDialog();
                return;
            }
            // IDs are stored in SelectedItems order; for example, selecting results 7 and then 3
            // gives [7, 3].
            int[] deletedResults = new int[SearchResultList_.SelectedItems.Count];

            for (int i = 0; i < SearchResultList_.SelectedItems.Count; i++)
            {
                 // Each selected item is cast to SearchResultInfo; an item of another type would
                 // throw here.
                 deletedResults[i] = ((SearchResultInfo)SearchResultList_.SelectedItems[i]).SearchResultID;
            }

            // Without subscribers the click has no further effect.
            if (SearchResultDeleted != null)
            {
                SearchResultDeletedEventArgs args = new SearchResultDeletedEventArgs(deletedResults);
                SearchResultDeleted(this, args);
            }
        }

        private void bt_CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

    public class SearchResultDeletedEventArgs : EventArgs
    {
        /// <summary>
        /// This holds the array built in the delete handler.
        /// </summary>
        public Int32[] SearchResultsID_;

        public SearchResultDeletedEventArgs(Int32[] searchResultsID)
        {
            SearchResultsID_ = searchResultsID;
        }
    }

}
