/*
 * Dialog that shows a collection of saved search queries supplied by the caller, exposed through
 * the SearchQueries dependency property, and lets the user ask for the selected ones to be
 * deleted. Deletion is only announced. The delete button gathers the QueryID values of the list's
 * selection and raises QueryDeleted, and leaves the collection and any stored queries to the
 * subscribers.
 */
using System.Collections.ObjectModel;
using System.Windows;

using RalleBex.Data;
using WPFUtils;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for LoadQueriesWindow.xaml
    /// </summary>
    public partial class LoadQueriesWindow : PelnoNix.Client.Core.Controls.DialogWindow
    {
        public static readonly DependencyProperty SearchQueriesProperty = DependencyProperty.Register("SearchQueries", typeof(ObservableCollection<SearchQueryInfo>), typeof(LoadQueriesWindow), new UIPropertyMetadata());
        public LoadQueriesWindow(ObservableCollection<SearchQueryInfo> searchQueries)
        {
            InitializeComponent();
            SearchQueries = searchQueries;
        }

        public ObservableCollection<SearchQueryInfo> SearchQueries
        {
            get { return (ObservableCollection<SearchQueryInfo>)base.GetValue(SearchQueriesProperty); }
            set { base.SetValue(SearchQueriesProperty, value); }
        }

        public delegate void QueryDeletedHandler(object sender, QueryDeletedEventArgs args);
        public event QueryDeletedHandler QueryDeleted;

        private void bt_DeleteQuery_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, an error message is shown and no event is raised.
            if (QueriesList_.SelectedItems.Count == 0)
            {
                UserMessage u = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_DELETE_QUERY, Properties.Resources.MSG_DELETE_QUERY);
                u.ShowDialog();
                return;
            }

            // The IDs keep the order of SelectedItems, and each selected item must be a
            // SearchQueryInfo or the cast throws.
            int[] queriesID = new int[QueriesList_.SelectedItems.Count];
            for (int i = 0; i < QueriesList_.SelectedItems.Count; i++)
            {
                queriesID[i] = ((SearchQueryInfo)QueriesList_.SelectedItems[i]).QueryID;
            }

            // With no subscribers the collected IDs are discarded, and the window stays open
            // either way.
            if (QueryDeleted != null)
            {
                QueryDeletedEventArgs deleteQueryEventArgs = new QueryDeletedEventArgs(queriesID);
                QueryDeleted(this, deleteQueryEventArgs);
            }
        }

        private void bt_CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

    public class QueryDeletedEventArgs : System.EventArgs
    {
        public int[] QueriesID_;

        public QueryDeletedEventArgs(int[] deletedQueriesID)
        {
            QueriesID_ = deletedQueriesID;
        }
    }
}
