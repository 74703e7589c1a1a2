/*
 * Dialog that collects a name and description for a search query and fills in the caller's
 * SearchQuery before closing with a true result. The caller passes the query and the list of
 * existing queries, and picking an existing entry in the combo box copies its description into
 * QueryDesc. Saving rejects an empty or unusable name, makes sure the queries directory exists,
 * builds the target .xml path and asks before reusing an existing file. No file is written here;
 * only the query's name, file name, creation time and description are set.
 */
using PelnoNix.Client.Core.Controls;
using RalleBex.Data;
using WPFUtils;
using log4net;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using RalleBex.SearchControl.Properties;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for SaveQueryWindow.xaml
    /// </summary>
    public partial class SaveQueryWindow : DialogWindow
    {
        /// <summary>
        /// Used only to log a failure to create the queries directory.
        /// </summary>
        private ILog s_log = LogManager.GetLogger(typeof(SaveQueryWindow));
        /// <summary>
        /// The caller's query object, edited in place, so the caller sees the new values once the
        /// dialog returns true.
        /// </summary>
        private SearchQuery QueryToSave_;

        public static readonly DependencyProperty Search_QueriesProperty = 
            DependencyProperty.Register("Search_Queries", 
            typeof(ObservableCollection<SearchQueryInfo>), 
            typeof(SaveQueryWindow), 
            new UIPropertyMetadata());
        /// <summary>
        /// Its order must match the combo box items, because the selection handler indexes this
        /// list by the combo box position.
        /// </summary>
        public ObservableCollection<SearchQueryInfo> Search_Queries
        {
            get { return (ObservableCollection<SearchQueryInfo>)GetValue(Search_QueriesProperty); }
            set { SetValue(Search_QueriesProperty, value); }
        }

        public static readonly DependencyProperty QueryDescProperty =
            DependencyProperty.Register("QueryDesc",
            typeof(String),
            typeof(SaveQueryWindow),
            new UIPropertyMetadata());
        public string QueryDesc
        {
            get { return (string)GetValue(QueryDescProperty); }
            set { SetValue(QueryDescProperty, value); }
        }

        

        /// <summary>
        /// The query is stored as given, not copied.
        /// </summary>
        public SaveQueryWindow(SearchQuery qp, ObservableCollection<SearchQueryInfo> searchQueryInfoList)
        {
            InitializeComponent();
            Search_Queries = searchQueryInfoList;
            QueryToSave_ = qp;
        }


        #region Event handlers

        private void bt_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void bt_SaveQuery_Click(object sender, RoutedEventArgs e)
        {
            WPFUtils.UserMessage mb;
            
            //check for empty 
            if (cb_SearchQueries.Text == String.Empty)
            {
                mb = new UserMessage(ImageType.Warning, Properties.Resources.CAPTION_SAVE_QUERY, Properties.Resources.MSG_SAVE_QUERY);
                mb.ShowDialog();
                cb_SearchQueries.Focus();
                return;

            }

            // Sanity checks
            if (!DataUtils.CheckAvailableFileName(cb_SearchQueries.Text))
            {
                mb = new UserMessage(ImageType.Information, Properties.Resources.CAPTION_FILE_NAME_ERROR, Properties.Resources.MSG_FILE_NAME_ERROR);
                mb.ShowDialog();
                cb_SearchQueries.Focus();
                return;
            }

            // From here on the query is changed even if the user later declines to overwrite and
            // stays in the dialog.
            QueryToSave_.QueryName = cb_SearchQueries.Text;

            string savedir = @"C:\savVi\Queries\";
            if (!Directory.Exists(savedir))
            {
                try
                {
                    Directory.CreateDirectory(savedir);
                }
                catch (Exception ex)
                {
                    // A failure is only logged and the save goes on with the same path.
                    s_log.Error(ex.Message);
                }
            }

            // A name of Weekly gives the queries directory followed by Weekly.xml.
            QueryToSave_.QueryFileName = savedir + QueryToSave_.QueryName + ".xml";
            if (File.Exists(QueryToSave_.QueryFileName))
            {
                mb = new UserMessage(ImageType.Question, Properties.Resources.CAPTION_ADD_QUERY, Properties.Resources.MSG_ADD_QUERY);
                var res = mb.ShowDialog();
                // ShowDialog returns a nullable bool, so only an explicit false cancels; a null
                // result carries on with the save.
                if (res == false)
                    return;
            }
            // These are set only after every check has passed, just before the true result closes
            // the dialog.
            QueryToSave_.QueryCreationTime = DateTime.Now;
            QueryToSave_.QueryDescription = tb_QueryDescription.Text;

            DialogResult = true;
            Close();
        }

        private void cb_SearchQueries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the typed text matches no item, and then the current
            // description is left unchanged.
            if (cb_SearchQueries.SelectedIndex != -1)
                QueryDesc = Search_Queries[cb_SearchQueries.SelectedIndex].QueryDescription;
        }

        #endregion
    }
}
