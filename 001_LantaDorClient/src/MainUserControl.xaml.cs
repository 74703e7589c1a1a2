/*
 * Hosts the main analyst screen of a WPF client. It wires an ApplicationManager to the query
 * editor (QueryManager_) and results view (SearchResults_) declared in XAML, signs in to the
 * gateway web service and mirrors connection state into bindable properties. Saved queries and
 * saved search results are files in two fixed folders. On Loaded they are read back into paired
 * lists (model objects plus display Info wrappers) and into two menus, and later saves, deletes
 * and menu clicks keep files, lists and menu items in step. Login settings come from ReadParams or
 * InitLoginArgs/Login and must be set before Loaded, which reads the query file and run flag from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LantaDor.Properties;
using RalleBex.Data;
using RalleBex.SearchControl;
using BaseVideoPlugin;
using log4net;
using LoginControl;
using MiraTia.Login.Views;
using WPFUtils;
using ApplicationType = MiraTia.Utils.ApplicationType;
using MessageBox = System.Windows.MessageBox;
using WSManager;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;

namespace LantaDor.Client
{
    /// <summary>
    /// Interaction logic for MainUserControl.xaml
    /// </summary>
    public partial class MainUserControl : UserControl
    {
        /// <summary>
        /// Byte array exposed for binding; it is registered without metadata, so its default is
        /// null.
        /// </summary>
        public static readonly DependencyProperty BlueBackgroundProperty =
                                   DependencyProperty.Register("BlueBackground", typeof(byte[]), typeof(MainUserControl));


        /// <summary>
        /// Defaults to false; the constructor switches it on for every instance.
        /// </summary>
        public static readonly DependencyProperty EnableMapsViewProperty =
                                  DependencyProperty.Register("EnableMapsView", typeof(bool), typeof(MainUserControl),
                                                              new UIPropertyMetadata(false));

        /// <summary>
        /// Text for the current server connection: a formatted server name and URL after a
        /// reconnect, and empty after a disconnect or a failed reconnect.
        /// </summary>
        public static readonly DependencyProperty ConnectionProperty =
                                     DependencyProperty.Register("Connection", typeof(string), typeof(MainUserControl));

        /// <summary>
        /// Defaults to false; the constructor sets it true only when the ApplicationManager reports
        /// both the offline search license and the setting enabled.
        /// </summary>
        public static readonly DependencyProperty EnableOfflineSearchViewProperty =
                                  DependencyProperty.Register("EnableOfflineSearchView", typeof(bool), typeof(MainUserControl),
                                                              new UIPropertyMetadata(false));

        /// <summary>
        /// Raised by the Exit menu item and when the query manager asks to terminate; the host
        /// decides how to close.
        /// </summary>
        public event EventHandler closeApp;
        public event ServerConnectedEventHandler LbsReconnected;
        /// <summary>
        /// Raised when the reconnect button is clicked, leaving the reconnection attempt to the
        /// subscriber.
        /// </summary>
        public event EventHandler FailedLbsReconnected;

        /// <summary>
        /// Assigned in the constructor, so the logger is null until the first control has been
        /// constructed.
        /// </summary>
        private static ILog s_log = null;

        /// <summary>
        /// Saved queries, kept index-aligned with SearchQueriesInfo_: both are appended together in
        /// AddNewSearchQueryInfo and removed at the same index on delete.
        /// </summary>
        private List<SearchQuery> SearchQueries_;
        /// <summary>
        /// Loaded and saved search results, paired by index with SearchResultsInfo_ for deletion.
        /// </summary>
        private List<SearchResultsSerialize> SearchResultsSer_;
        /// <summary>
        /// Next ID given to a saved query; reset to 1 by InitSearchQueries and incremented on each
        /// assignment.
        /// </summary>
        private int QueryId_;
        /// <summary>
        /// Next ID given to a search result; reset to 1 by InitSearchResults.
        /// </summary>
        private int SearchResultId_;
        private ObservableCollection<SearchQueryInfo> SearchQueriesInfo_;
        private ObservableCollection<SearchResultInfo> SearchResultsInfo_;
        /// <summary>
        /// Created first in the constructor; its disconnect, reconnect and failed-reconnect events
        /// drive the Connection text and the search button.
        /// </summary>
        private ApplicationManager ApplicationManager;
        /// <summary>
        /// Server addresses, ports and credentials plus the query file and run flag; read by Login
        /// and by the Loaded handler, so it must be set before the control loads.
        /// </summary>
        private ServerSettingsEventArgs _loginArgs;



        /// <summary>
        /// Builds a fresh settings object from explicit values, so anything ReadParams stored
        /// earlier, such as QueryFile or RunQuery, is dropped.
        /// </summary>
        public void InitLoginArgs(string gatewayPrimaryServerIP, string gatewayBackupServerIP, string webServicePort, string webServiceBackupPort, string gatewayUserName, string gatewayPassword, bool isWindowsCurrentUser)
        {
            _loginArgs = new ServerSettingsEventArgs();
            _loginArgs.UserName = gatewayUserName;
            _loginArgs.UserPassword = gatewayPassword;
            _loginArgs.ServerAddress = gatewayPrimaryServerIP;
            _loginArgs.ServerPort = webServicePort;
            _loginArgs.SecondaryServerAddress = gatewayBackupServerIP;
            _loginArgs.SecondaryServerPort = webServiceBackupPort;
            _loginArgs.CurrentUserAuthentication = isWindowsCurrentUser;
        }

        /// <summary>
        /// Parses command-line style options into a fresh settings object. Each recognized option
        /// takes the following argument as its value; for ["-port","8080","-runquery","1"]
        /// ServerPort becomes "8080" and RunQuery true. The value is then visited as an argument on
        /// the next pass as well, and only acts if it matches an option name.
        /// </summary>
        public void ReadParams(string[] args)
        {
            _loginArgs = new ServerSettingsEventArgs();
            for (int i = 0; i < args.Length; i++)
            {
                // Lower-cased so option names match in any case; values are read from args
                // unchanged.
                string argument = args[i].ToLower();

                if (argument.ToLower() == "-user")
                {
                    _loginArgs.UserName = args[i + 1];
                    s_log.Debug("command line parameter user:" + _loginArgs.UserName);
                }
                if (argument.ToLower() == "-password")
                {
                    _loginArgs.UserPassword = args[i + 1];
                    // The password is masked in the log, while user, server and port values are
                    // logged as given.
                    s_log.Debug("command line parameter password:" + "*****");
                }
                if (argument.ToLower() == "-server")
                {
                    _loginArgs.ServerAddress = args[i + 1];
                    s_log.Debug("command line parameter server:" + _loginArgs.ServerAddress);
                }
                if (argument.ToLower() == "-port" )
                {
                    _loginArgs.ServerPort = args[i + 1];
                    s_log.Debug("command line parameter port:" + _loginArgs.ServerPort);
                }
                // The secondary server can be given as "-server2" or as "secondaryserver" with no
                // leading dash.
                if ((argument.ToLower() == "-server2") || (argument.ToLower() == "secondaryserver"))
                {
                    _loginArgs.SecondaryServerAddress = args[i + 1];
                    s_log.Debug("command line parameter server2:" + _loginArgs.SecondaryServerAddress);
                }
                if (argument.ToLower() == "-currentuserauthentication")
                {
                    // Only the exact text "1" turns this on; any other value, such as "true", sets
                    // it false.
                    _loginArgs.CurrentUserAuthentication = (args[i + 1] == "1");
                    s_log.Debug("command line parameter authentication:" + _loginArgs.CurrentUserAuthentication);
                }
                if (argument.ToLower() == "-queryfile")
                {
                    _loginArgs.QueryFile = args[i + 1];
                    s_log.Debug("command line parameter queryFile:" + _loginArgs.QueryFile);
                }
                if (argument.ToLower() == "-runquery")
                {
                    // Same "1" rule; a true value makes the Loaded handler run the loaded query at
                    // once.
                    _loginArgs.RunQuery = (args[i + 1] == "1");
                    s_log.Debug("command line parameter runQuery:" + _loginArgs.RunQuery);
                }
                if (argument.ToLower() == "-secondaryport")
                {
                    _loginArgs.SecondaryServerPort  = args[i + 1];
                    s_log.Debug("command line parameter secondaryPort:" + _loginArgs.SecondaryServerPort);
                }
            }
        }


        /// <summary>
        /// Typed wrappers over the registered dependency properties; XAML bindings read and write
        /// the properties directly, not through these accessors.
        /// </summary>
        public byte[] BlueBackground
        {
            get { return (byte[])GetValue(BlueBackgroundProperty); }
            set { SetValue(BlueBackgroundProperty, value); }
        }

        public bool EnableMapsView
        {
            get { return (bool) GetValue(EnableMapsViewProperty); }
            set { SetValue(EnableMapsViewProperty, value); }
        }

        public string Connection
        {
            get { return (string) GetValue(ConnectionProperty); }
            set { SetValue(ConnectionProperty, value); }
        }

        public bool EnableOfflineSearchView
        {
            get { return (bool) GetValue(EnableOfflineSearchViewProperty); }
            set { SetValue(EnableOfflineSearchViewProperty, value); }
        }

        /// <summary>
        /// Order matters here. The ApplicationManager and its handlers exist before
        /// InitializeComponent, while the XAML-named controls (QueryManager_, SearchResults_,
        /// btn_Reconnect, ServerDisconnectedMessage) can only be used after it. Init runs last
        /// because it subscribes to events on those controls.
        /// </summary>
        public MainUserControl()
        {
            ApplicationManager = new ApplicationManager();

            ApplicationManager.LbsDisconnectedEvent += ApplicationManager_LbsDisconnectedEvent;
            ApplicationManager.LbsReconnectedEvent += ApplicationManager_LbsReconnectedEvent;
            ApplicationManager.FailedReconnectEvent += ApplicationManagerFailedReconnectEvent;

            s_log = LogManager.GetLogger(typeof(MainUserControl));
            s_log.Info("LantaDor version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            InitializeComponent();
            // The reconnect button stays hidden until Login sees the web service fail to
            // initialize.
            btn_Reconnect.Visibility = Visibility.Collapsed;
            
            // The query and results controls from XAML become the manager's search and results
            // parts, so ApplicationManager.SearchManager below is the same object as
            // QueryManager_.
            ApplicationManager.SearchManager = QueryManager_;
            ApplicationManager.SearchResults = SearchResults_;

            ApplicationManager.SearchManager.DisableDarkSkin = false;
            ApplicationManager.SearchManager.ShowCompanyLogo = true;

            ServerDisconnectedMessage.SetEnableShutdownCommand(false);

            EnableMapsView = true;

            // Evaluated once here; later changes to the license or the setting do not update the
            // property.
            EnableOfflineSearchView = (ApplicationManager.OfflineSearchLicense && ApplicationManager.SettingsManager.EnableOfflineSearch);

            Init();
        }

        #region Events handlers
        /// <summary>
        /// Sets the login args, initializes the web service, then starts the application manager.
        /// If InitWebService returns false, the reconnect button is shown and nothing else runs. A
        /// failure in Start is shown in a dialog and logged, but the method still hides the
        /// reconnect button and banner and hooks the shutdown request. Any other exception is
        /// logged and shown with its full text.
        /// </summary>
        public void Login(string gatewayPrimaryServerIP, string gatewayBackupServerIP, string webServicePort, string webServiceBackupPort, string gatewayUserName, string gatewayPassword, bool isWindowsCurrentUser)
        {
            try
            {
                InitLoginArgs(gatewayPrimaryServerIP, gatewayBackupServerIP, webServicePort, webServiceBackupPort, gatewayUserName, gatewayPassword, isWindowsCurrentUser);
                if (!ApplicationManager.InitWebService(_loginArgs))
                {
                    btn_Reconnect.Visibility = Visibility.Visible;
                    return;
                }

                try
                {
                    ApplicationManager.Start();
                    
                }
                catch(Exception exp)
                {
                    string errMsg = string.Format(Properties.Resources.MSG_CONNECTION_ERROR, ApplicationManager.SettingsManager.ViServerAddress, ApplicationManager.SettingsManager.LBSWebServicePort);
                    var messageWindow = new UserMessage(ImageType.ERROR, Properties.Resources.MSG_CONNECTION_CAPTION, errMsg);
                    messageWindow.ShowDialog();
                    s_log.Info(exp.Message);
                }

                btn_Reconnect.Visibility = Visibility.Collapsed;
                ServerDisconnectedMessage.Visibility = Visibility.Collapsed;
                // Subscribed with +=, so each Login call adds one more handler for the shutdown
                // request.
                ServerDisconnectedMessage.RequestShutdownEvent += new System.EventHandler(ServerDisconnectedMessage_RequestShutdownEvent);
                ServerDisconnectedMessage.SetApplicationType(ApplicationType.GarsaRen);
            }
            catch (Exception ex)
            {
                s_log.Error(ex.ToString());
                MessageBox.Show(ex.ToString());
            }
        }

        void ServerDisconnectedMessage_RequestShutdownEvent(object sender, EventArgs e)
        {
            // Ends the whole WPF application, not only this control.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Single switch for connection state: the search button is enabled exactly when the
        /// disconnect banner is collapsed.
        /// </summary>
        private void ChangeEnabledStatus(bool isEnabled)
        {
            ApplicationManager.SearchManager.SearchButtonEnabled = isEnabled;

            if (isEnabled)
                ServerDisconnectedMessage.Visibility = Visibility.Collapsed;
            else
                ServerDisconnectedMessage.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the update synchronously on the control's UI thread, because
        /// dependency properties may only be set from the thread that owns the control.
        /// </summary>
        private void ApplicationManagerFailedReconnectEvent(object sender, EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    Connection = string.Empty;
                }));
        }

        private void ShowFailedReconnectMessage()
        {
            var messageWindow = new UserMessage(ImageType.ERROR, Properties.Resources.CAPTION_ERROR, Properties.Resources.MSG_FAILD_RECONNECT);
            messageWindow.ShowDialog();
        }

        /// <summary>
        /// Disables searching and shows the banner, then clears the connection text, each as a
        /// separate synchronous call on the UI thread.
        /// </summary>
        private void ApplicationManager_LbsDisconnectedEvent(object sender, EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action<bool>(ChangeEnabledStatus), false);
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    Connection = string.Empty;
                }));
        }

        /// <summary>
        /// Re-enables searching, then picks the primary or secondary display-name resource and
        /// formats it with an empty first argument and the server URL as the second.
        /// </summary>
        void ApplicationManager_LbsReconnectedEvent(object sender, ServerConnectedArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal , new Action<bool>(ChangeEnabledStatus), true);
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    Connection = string.Format((e.IsPrimary ? Properties.Resources.Res_ShellDisplayName : Properties.Resources.Res_ShellSecondaryDisplayName), string.Empty, e.URL);
                }));
        }

        #endregion

        /// <summary>
        /// Creates empty query and result collections and subscribes to the XAML controls' events;
        /// no files are read until InitSearchQueries and InitSearchResults run on Loaded.
        /// </summary>
        public void Init()
        {
            // Init Data
            SearchQueries_ = new List<SearchQuery>();
            SearchResultsSer_ = new List<SearchResultsSerialize>();
            SearchQueriesInfo_ = new ObservableCollection<SearchQueryInfo>();
            SearchResultsInfo_ = new ObservableCollection<SearchResultInfo>();

            RegisterEvents();
        }

        /// <summary>
        /// Routes terminate, save and add events from the query and results controls into this
        /// class; each Init call adds the subscriptions once.
        /// </summary>
        private void RegisterEvents()
        {
            QueryManager_.TerminateApplication += QueryManager__TerminateApplication;
            QueryManager_.QuerySaved += QueryManager__QuerySaved;
            SearchResults_.SearchResultAdded += SearchResults_SearchResultAdded;
            SearchResults_.SaveSearchResultsEvent += SearchResults__SaveSearchResultsEvent;
        }

        /// <summary>
        /// Passes the Info collection to the results control, which performs the save; failures are
        /// only logged.
        /// </summary>
        void SearchResults__SaveSearchResultsEvent(object sender, EventArgs e)
        {
            try
            {
                SearchResults_.SaveSearchResults(SearchResultsInfo_);
            }
            catch (Exception ex)
            {

                s_log.Error("Save search results error:", ex);
            }
        }

        /// <summary>
        /// Deletes each selected query's file and menu item, and removes its entries at the same
        /// index in both lists. savedQueries and savedQueriesInfo refer to the same collections as
        /// the fields, so the removals act on them directly and the closing assignments leave them
        /// unchanged. An ID with no matching entry, or whose file no longer exists, is skipped and
        /// its entry stays.
        /// </summary>
        private void LoadQueriesWindow__QueryDeleted(object sender, QueryDeletedEventArgs args)
        {
            try
            {
                var savedQueries = SearchQueries_;
                var savedQueriesInfo = SearchQueriesInfo_;

                foreach (int id in args.QueriesID_)
                {
                    for (int i = 0; i < SearchQueries_.Count; i++)
                    {
                        if (id == SearchQueries_[i].QueryID && (File.Exists(SearchQueries_[i].QueryFileName)))
                        {
                            File.Delete(SearchQueries_[i].QueryFileName);
                            RemoveItemFromMenu(SearchQueries_[i].QueryName);
                            // Index i is valid in both lists only because they are appended and
                            // removed in pairs; break ends the inner scan so shifted indices are
                            // not reused for this ID.
                            savedQueries.RemoveAt(i);
                            savedQueriesInfo.RemoveAt(i);
                            break;
                        }
                    }
                }
                SearchQueries_ = savedQueries;
                SearchQueriesInfo_ = savedQueriesInfo;

            }
            catch (Exception e)
            {
                s_log.Error("Query delete error :", e);
            }
        }

        /// <summary>
        /// Reads every file in the fixed queries folder at startup. The first file that
        /// deserializes to null triggers one error dialog and a log entry, and a file that throws
        /// is logged and skipped. A missing folder leaves the lists empty.
        /// </summary>
        public void InitSearchQueries()
        {
            QueryId_ = 1;
            string path = @"C:\savVi\Queries\";
            try
            {
                if (Directory.Exists(path))
                {
                    string[] files = Directory.GetFiles(path);

                    // True until the first null result has been reported, then false, so later
                    // null results pass without a dialog or log entry.
                    bool firstInitExceptionOccured = true;

                    foreach (string file in files)
                    {
                        try
                        {
                            SearchQuery query = QueryXMLHelper.DeserializeQuery(file);

                            if (query != null)
                            {
                                // Records the file path so later deletes and overwrites address
                                // this file.
                                query.QueryFileName = file;
                                query.QueryID = QueryId_;
                                QueryId_++;
                                // IsInit true adds the query to the lists and menu without writing
                                // it back to disk.
                                AddNewQuery(query, true);
                            }
                            else if (firstInitExceptionOccured)
                            {
                                firstInitExceptionOccured = false;
                                var errorMessage = new UserMessage(ImageType.ERROR, Properties.Resources.CAPTION_INIT_QUERIES, string.Format("{0}\n{1}", Properties.Resources.MSG_ERROR_QUERY, path));
                                errorMessage.ShowDialog();
                                s_log.Error("Init Search Queries Error : " + string.Format("{0}\n{1}", Properties.Resources.MSG_ERROR_QUERY, path));
                            }
                        }
                        catch (Exception e2)
                        {
                            s_log.Error("Init Search Query Error : " + string.Format("{0}\n{1}", Properties.Resources.MSG_ERROR_QUERY, path), e2);
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                s_log.Error("Init Search Queries Error : " + string.Format("{0}\n{1}", Properties.Resources.MSG_ERROR_QUERY, path), e1);
            }
        }

        /// <summary>
        /// Loads every file in the fixed results folder with SoapFormatter. A file that fails to
        /// open or deserialize, including one naming a type the binder rejects, is closed, logged
        /// and skipped, so the remaining files still load.
        /// </summary>
        public void InitSearchResults()
        {
            SearchResultId_ = 1;
            try
            {
                string path = @"C:\savVi\SearchResults\";
                if (Directory.Exists(path))
                {
                    string[] files = Directory.GetFiles(path);

                    foreach (string file in files)
                    {
                        Stream fs = null;
                        SearchResultsSerialize sr;

                        try
                        {
                            fs = File.Open(file, FileMode.Open);
                            // The binder limits which types the SOAP stream may instantiate; see
                            // SearchResultsBinder.
                            var soapFormatter = new SoapFormatter { Binder = new SearchResultsBinder() };
                            sr = (SearchResultsSerialize)soapFormatter.Deserialize(fs);
                            fs.Close();
                        }
                        catch(Exception e)
                        {
                            if (fs != null)
                                fs.Close();
                            s_log.Error("Load search result error : ", e);
                            continue;
                        }

                        sr.SearchResultsFileName = file;
                        sr.SearchResultsID = SearchResultId_;
                        SearchResultId_++;
                        // The display name is replaced by the file name only when the path
                        // contains "xml" anywhere, case-insensitively; otherwise the name stored
                        // in the file is kept.
                        if ((file.ToLower().IndexOf("xml") != -1))
                        {
                            int indexOfSlash = file.LastIndexOf(@"\");
                            if (indexOfSlash != -1)
                            {
                                // Takes the text after the last backslash and drops five
                                // characters: the backslash plus a four-character extension. For
                                // "C:\d\ab.xml" (length 11, last backslash at 4) this is
                                // Substring(5, 2), giving "ab".
                                sr.SearchResultsName = file.Substring(indexOfSlash + 1, file.Length - indexOfSlash - 5);
                            }
                        }

                        // Adds the result to both lists and to the searches menu.
                        AddNewSearchResult(sr);
                    }
                }
            }
            catch (Exception e)
            {
                s_log.Error("Load search results error : ", e);
            }
        }

        /// <summary>
        /// Same delete pattern as for queries: the file, the menu item and the entries at the
        /// shared index go together. The local variables alias the fields, so the final assignments
        /// change nothing.
        /// </summary>
        private void LoadSearchResultsWindow__SearchResultDeleted(object sender, SearchResultDeletedEventArgs args)
        {
            try
            {
                var savedResults = SearchResultsSer_;
                var savedResultsInfo = SearchResultsInfo_;
                foreach (int id in args.SearchResultsID_)
                {
                    for (int i = 0; i < SearchResultsSer_.Count; i++)
                    {
                        if (id == SearchResultsSer_[i].SearchResultsID && (File.Exists(SearchResultsSer_[i].SearchResultsFileName)))
                        {
                            File.Delete(SearchResultsSer_[i].SearchResultsFileName);
                            RemoveItemFromMenu(SearchResultsSer_[i].SearchResultsName);
                            savedResultsInfo.RemoveAt(i);
                            savedResults.RemoveAt(i);
                            break;
                        }
                    }
                }
                SearchResultsSer_ = savedResults;
                SearchResultsInfo_ = savedResultsInfo;
            }
            catch (Exception e)
            {
                s_log.Error("Search result delete error :", e);
            }
        }

        /// <summary>
        /// Removes the first menu item whose header text equals the given name. It searches the
        /// queries menu before the searches menu and returns at the first hit, so at most one item
        /// is removed per call.
        /// </summary>
        private void RemoveItemFromMenu(string QueryName)
        {
            for (int i = 0; i < this.Menu_Queries.Items.Count; i++)
            {
                if (Menu_Queries.Items[i] is MenuItem && (((MenuItem)Menu_Queries.Items[i]).Header.ToString()) == QueryName)
                {
                    Menu_Queries.Items.RemoveAt(i);
                    return;
                }
            }

            for (int i = 0; i < this.Menu_Searches.Items.Count; i++)
            {
                if (Menu_Searches.Items[i] is MenuItem && (((MenuItem)Menu_Searches.Items[i]).Header.ToString()) == QueryName)
                {
                    Menu_Searches.Items.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Gives the query the next ID, then appends the query and its Info wrapper together to
        /// keep the lists index-aligned. It also adds a menu item headed by the query name, which
        /// Query_Click later matches against.
        /// </summary>
        private void AddNewSearchQueryInfo(SearchQuery searchQuery)
        {
            try
            {
                searchQuery.QueryID = QueryId_;
                QueryId_++;
                SearchQueryInfo newSearchQueryInfo = new SearchQueryInfo(searchQuery);
                SearchQueriesInfo_.Add(newSearchQueryInfo);
                SearchQueries_.Add(searchQuery);

                var newMenuItem = new MenuItem();
                newMenuItem.Click += new RoutedEventHandler(Query_Click);
                newMenuItem.Header = searchQuery.QueryName;
                Menu_Queries.Items.Add(newMenuItem);
                newMenuItem.Icon = newSearchQueryInfo.QueryIcon;
            }
            catch (Exception e)
            {
                s_log.Error("Add new search query info error :", e);
            }
        }

        /// <summary>
        /// IsInit skips disk writes for queries just read from disk. Otherwise the query is saved:
        /// if the file name it arrives with does not exist it is added as new, and if it exists the
        /// stored entry with the same name is replaced. Nothing changes in memory when
        /// SaveQueryToFile returns false.
        /// </summary>
        private void AddNewQuery(SearchQuery searchQuery, bool IsInit)
        {
            try
            {
                if (IsInit)
                    AddNewSearchQueryInfo(searchQuery);
                else
                {
                    // Checks the QueryFileName the query arrives with; SaveQueryToFile then resets
                    // it to the queries folder plus the query name.
                    if (!File.Exists(searchQuery.QueryFileName))
                    {
                        if (SaveQueryToFile(searchQuery))
                            AddNewSearchQueryInfo(searchQuery);
                    }
                    else
                    {
                        if (SaveQueryToFile(searchQuery))
                            ReplaceExistingQuery(searchQuery);
                    }
                }
            }
            catch (Exception e)
            {
                s_log.Error("Add new query error :", e);
            }
        }

        /// <summary>
        /// Finds the first stored query with the same name and replaces both the query and its Info
        /// wrapper at that index. It then refreshes the icon of every queries-menu item with that
        /// header. Names act as the key, and a name with no stored entry leaves everything
        /// unchanged.
        /// </summary>
        private void ReplaceExistingQuery(SearchQuery searchQuery)
        {
            try
            {
                for (int i = 0; i < SearchQueries_.Count; i++)
                {
                    if (SearchQueries_[i].QueryName == searchQuery.QueryName)
                    {
                        SearchQueries_[i] = searchQuery;
                        SearchQueryInfo newSearchQueryInfo = new SearchQueryInfo(searchQuery);
                        SearchQueriesInfo_[i] = newSearchQueryInfo;

                        for (int j = 0; j < Menu_Queries.Items.Count; j++)
                        {
                            if (Menu_Queries.Items[j] is MenuItem && (String)((MenuItem)Menu_Queries.Items[j]).Header == searchQuery.QueryName)
                            {
                                ((MenuItem)Menu_Queries.Items[j]).Icon = newSearchQueryInfo.QueryIcon;
                            }
                        }

                        break;
                    }
                }
            }
            catch (Exception e)
            {
                s_log.Error("Replace existing query error :", e);
            }
        }

        /// <summary>
        /// Assigns the next result ID and adds an Info wrapper for the manage window, plus a
        /// searches-menu item whose header SearchResult_Click matches against.
        /// </summary>
        private void AddNewSearchResult(SearchResultsSerialize searchResult)
        {
            SearchResultInfo newSearchResultInfo;
            try
            {
                searchResult.SearchResultsID = SearchResultId_;
                SearchResultId_++;
                newSearchResultInfo = new SearchResultInfo(searchResult);

                SearchResultsInfo_.Add(newSearchResultInfo);
            }
            catch(Exception e)
            {
                s_log.Error("Add new search result error:", e);
            }

            SearchResultsSer_.Add(searchResult);

            var newMenuItem = new MenuItem();
            newMenuItem.Click += new RoutedEventHandler(SearchResult_Click);
            newMenuItem.Header = searchResult.SearchResultsName;
            Menu_Searches.Items.Add(newMenuItem);
        }

        /// <summary>
        /// Saves to the fixed queries folder, creating it if needed, as the query name plus ".xml",
        /// so a query saved under an existing name overwrites that file. Before writing, it copies
        /// the count search start and end dates from the editor into the query and copies three
        /// tolerances out of its criteria. On any error it shows a dialog, logs and returns false,
        /// which callers use to skip updating the lists.
        /// </summary>
        private bool SaveQueryToFile(SearchQuery searchQuery)
        {
            string path = @"C:\savVi\Queries\";
            Stream queryFile = null;

            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                searchQuery.QueryFileName = path + searchQuery.QueryName + ".xml";

                DateTime startDate = default(DateTime);
                DateTime endDate = default(DateTime);
                // Both dates start at default(DateTime) and are filled by the editor through ref
                // before being stored on the query.
                QueryManager_.GetCountSearchTimes(ref startDate, ref endDate);

                searchQuery.Query.StartDate = startDate;
                searchQuery.Query.EndDate = endDate;

                searchQuery.QueryFileName = path + searchQuery.QueryName + ".xml";
                searchQuery.SizeTolerance = searchQuery.Query.Criteria.Tolerance.SizeTolerance;
                searchQuery.HeightTolerance = searchQuery.Query.Criteria.Tolerance.HeightTolerance;
                searchQuery.OverHeadSizeTolerance = searchQuery.Query.Criteria.Tolerance.OverheadObjectSizeTolerance;
                if (File.Exists(searchQuery.QueryFileName))
                {
                    File.Delete(searchQuery.QueryFileName);
                }
                QueryXMLHelper.SerializeQuery(searchQuery.QueryFileName, searchQuery);
                return true;
            }
            catch (Exception e)
            {
                String msg = e.Message;

                if (queryFile != null)
                    queryFile.Close();

                var resultMessage = new UserMessage(ImageType.ERROR, Properties.Resources.MSG_QUERY_SAVE_CAPTION, Properties.Resources.MSG_QUERY_SAVE_ERROR);
                resultMessage.ShowDialog();
                s_log.Error("Save query to file error:", e);

                return false;
            }
        }

        /// <summary>
        /// Writes a new results file or merges into an existing one. A new file is serialized and
        /// then added to the lists and menu. For an existing file, the stored result is read back,
        /// the incoming metadata is appended after the stored entries and the incoming description
        /// replaces the stored one. The in-memory copy is then updated and the merged object is
        /// written back with FileMode.Create, which truncates the old file. Errors show a dialog,
        /// are logged and return false.
        /// </summary>
        private bool SaveSearchResultToFile(SearchResultsSerialize searchResult)
        {
            Stream SearchResultsFile = null;
            var soapFormatter = new SoapFormatter { Binder = new SearchResultsBinder() };
            try
            {
                if (!File.Exists(searchResult.SearchResultsFileName))
                {
                    // Only the folder is ensured here; the file path itself comes from
                    // SearchResultsFileName as supplied by the caller.
                    string path = @"C:\savVi\SearchResults\";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    SearchResultsFile = File.Open(searchResult.SearchResultsFileName, FileMode.Create);
                    soapFormatter.Serialize(SearchResultsFile, searchResult);
                    SearchResultsFile.Close();

                    AddNewSearchResult(searchResult);
                }
                else
                {
                    SearchResultsFile = File.Open(searchResult.SearchResultsFileName, FileMode.Open);
                    var oldSearchResult = (SearchResultsSerialize)soapFormatter.Deserialize(SearchResultsFile);
                    SearchResultsFile.Close();

                    // The merged array holds both lists: 3 stored plus 2 new entries gives length
                    // 5, with stored ones at 0–2 and new ones at 3–4.
                    var metaDatas = new ObjectMetaDataInfo[oldSearchResult.MetaDataList.Length + searchResult.MetaDataList.Length];

                    oldSearchResult.MetaDataList.CopyTo(metaDatas, 0);
                    int pos = oldSearchResult.MetaDataList.Length;

                    for (int i = 0; i < searchResult.MetaDataList.Length; i++)
                    {
                        // pos starts at the stored count and the array was sized for both lists,
                        // so this bound holds for every incoming entry.
                        if (pos < metaDatas.Length)
                            metaDatas[pos] = searchResult.MetaDataList[i];
                        pos++;
                    }

                    oldSearchResult.MetaDataList = metaDatas;
                    oldSearchResult.SearchResultsDescription = searchResult.SearchResultsDescription;
                    // Brings the in-memory list and Info wrapper in line with what is about to be
                    // written, matched by result name.
                    UpdateSearchResults(metaDatas, searchResult);

                    SearchResultsFile = File.Open(searchResult.SearchResultsFileName, FileMode.Create);
                    soapFormatter.Serialize(SearchResultsFile, oldSearchResult);
                    SearchResultsFile.Close();
                }

                return true;
            }
            catch (Exception e)
            {
                string msg = e.Message;

                if (SearchResultsFile != null)
                    SearchResultsFile.Close();

                var resultMessage = new UserMessage(ImageType.ERROR, Properties.Resources.MSG_RESULT_SAVE_CAPTION, Properties.Resources.MSG_RESULT_SAVE_ERROR);
                resultMessage.ShowDialog();

                s_log.Error("Save search result to file error:", e);

                return false;
            }
        }

        /// <summary>
        /// Gives the first loaded result with a matching name the merged metadata, creation time
        /// and description. The first matching Info wrapper gets the time and description. Names
        /// act as the key, and with no match nothing changes.
        /// </summary>
        public void UpdateSearchResults(ObjectMetaDataInfo[] newMetaDataList, SearchResultsSerialize searchResults)
        {
            foreach (SearchResultsSerialize searchRes in SearchResultsSer_)
            {
                if (searchRes.SearchResultsName == searchResults.SearchResultsName)
                {
                    searchRes.MetaDataList = newMetaDataList;
                    searchRes.SearchResultsCreationTime = searchResults.SearchResultsCreationTime;
                    searchRes.SearchResultsDescription = searchResults.SearchResultsDescription;
                    break;
                }
            }

            foreach (SearchResultInfo searchRes in SearchResultsInfo_)
            {
                if (searchRes.SearchResultName == searchResults.SearchResultsName)
                {
                    searchRes.SearchResultCreationTime = searchResults.SearchResultsCreationTime;
                    searchRes.SearchResultDescription = searchResults.SearchResultsDescription;
                    break;
                }
            }
        }

        /// <summary>
        /// Forwards the query manager's terminate request to the host through closeApp, when a
        /// handler is attached.
        /// </summary>
        private void QueryManager__TerminateApplication(object sender, EventArgs args)
        {
            if (closeApp != null)
                closeApp(this, new EventArgs());
        }

        /// <summary>
        /// Non-init path: the saved query is written to disk, then added or replaced by name.
        /// </summary>
        private void QueryManager__QuerySaved(object sender, QuerySavedEventArgs args)
        {
            AddNewQuery(args.SearchQuery_, false);
        }

        /// <summary>
        /// Every result the results control adds is written or merged into its file immediately.
        /// </summary>
        private void SearchResults_SearchResultAdded(object sender, SearchResultAddedEventArgs args)
        {
            SaveSearchResultToFile(args.SearchResultToSerialize);
        }

        #region Menu Events

        /// <summary>
        /// Shuts the application manager down, then stops plugin playback only when a plugin
        /// manager exists and the configured plugin type is not the one value excluded below.
        /// </summary>
        public void Exit()
        {
            s_log.Info("Exit LantaDor");

            ApplicationManager.Shutdown();
            if(ApplicationManager.SettingsManager.VideoPluginType != VideoPluginType.VideoOS && SearchResults_.VMSPluginMngr != null)
                SearchResults_.VMSPluginMngr.StopPlayback();
        }

        /// <summary>
        /// The window receives the live Info collection; deletions come back through QueryDeleted
        /// so files, lists and menu are updated here.
        /// </summary>
        private void MyQueries_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var loadQueriesWindow = new LoadQueriesWindow(SearchQueriesInfo_);
                loadQueriesWindow.QueryDeleted += new LoadQueriesWindow.QueryDeletedHandler(LoadQueriesWindow__QueryDeleted);
                loadQueriesWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                s_log.Error("Load queries window error:", ex);
            }
        }

        /// <summary>
        /// Matches the clicked item's header against query names and loads the first match.
        /// Playback stops, and results, duration and sensor list are cleared before the query's
        /// settings are applied. The manager then records that a saved query with that name is
        /// active.
        /// </summary>
        private void Query_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (SearchQuery searchQuery in SearchQueries_)
                {
                    if (searchQuery.QueryName == (String)((MenuItem)e.OriginalSource).Header)
                    {
                        SearchResults_.StopPlayback();
                        SearchResults_.ClearResults(true);
                        SearchResults_.QueryDuration = new TimeSpan(0L);
                        SearchResults_.ClearSensorList();
                        QueryManager_.LoadSettingsFromQuery(searchQuery);
                        ApplicationManager.IsSavedQuery = true;
                        ApplicationManager.QueryName = searchQuery.QueryName;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Load query from file error:", ex);
            }
        }

        /// <summary>
        /// Loads the first stored result whose name equals the clicked header. Playback and any
        /// running query are stopped and the query GUI restored first. The result is then shown
        /// using the configured results limit and events per page, cast to int.
        /// </summary>
        private void SearchResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (SearchResultsSerialize searchResult in SearchResultsSer_)
                {
                    if (searchResult.SearchResultsName == (String)((MenuItem)e.OriginalSource).Header)
                    {
                        SearchResults_.ClearResults(true);
                        SearchResults_.QueryDuration = new TimeSpan(0L);
                        SearchResults_.ClearSensorList();
                        SearchResults_.StopPlayback();
                        SearchResults_.StopQuery();
                        QueryManager_.QueryManager.TerminateQuery(false);
                        QueryManager_.QueryManager.StopLastQuery();
                        QueryManager_.RestoreGUIAfterQuery();
                        SearchResults_.LoadSearchResult(searchResult, (int)ApplicationManager.SettingsManager.SearchResultsLimit, (int)ApplicationManager.SettingsManager.EventsInPage);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Load search result error:", ex);
            }
        }

        /// <summary>
        /// Loads settings from a query file without adding it to the saved list or marking it as a
        /// saved query. File.Exists returns false for a null or empty name, so with no query file
        /// given nothing happens; a file that deserializes to null is ignored as well.
        /// </summary>
        private void LoadQuery(string queryFilename)
        {
            try
            {
                if (File.Exists(queryFilename))
                {
                    SearchQuery searchQuery = QueryXMLHelper.DeserializeQuery(queryFilename);

                    if (searchQuery != null)
                    {
                        SearchResults_.StopPlayback();
                        SearchResults_.ClearResults(true);
                        SearchResults_.QueryDuration = new TimeSpan(0L);
                        SearchResults_.ClearSensorList();
                        QueryManager_.LoadSettingsFromQuery(searchQuery);
                    }
                }
            }
            catch (Exception e)
            {
                s_log.Error("Load query error:", e);
            }
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            if (closeApp != null)
                closeApp(this, new EventArgs());
        }

        /// <summary>
        /// Saving is allowed only when IsRegularQuery has a value and that value is true; null
        /// counts as not regular and shows the cannot-save message.
        /// </summary>
        private void AddQuery_Click(object sender, RoutedEventArgs e)
        {
            if (QueryManager_.IsRegularQuery == null || !QueryManager_.IsRegularQuery.Value)
            {
                var warningMessage = new UserMessage(ImageType.ERROR, Properties.Resources.MSG_QUERY_SAVE_CAPTION, Properties.Resources.MSG_CANT_SAVE_QUERY);
                warningMessage.ShowDialog();
                return;
            }

            // The query manager receives the Info collection; the save comes back through
            // QuerySaved and AddNewQuery.
            QueryManager_.AddQuery(SearchQueriesInfo_);
        }

        /// <summary>
        /// Same call as the SaveSearchResultsEvent handler, started from the menu.
        /// </summary>
        private void AddSearchResults_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SearchResults_.SaveSearchResults(SearchResultsInfo_);
            }
            catch (Exception ex)
            {
                s_log.Error("Save search results error:", ex);
            }
        }

        /// <summary>
        /// Deletions chosen in the window come back through SearchResultDeleted.
        /// </summary>
        private void ManageSearchResults_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var loadSearchResultsWindow = new LoadSearchResultsWindow(SearchResultsInfo_);
                loadSearchResultsWindow.SearchResultDeleted += new LoadSearchResultsWindow.SearchResultDeletedHandler(LoadSearchResultsWindow__SearchResultDeleted);
                loadSearchResultsWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                s_log.Error("Load search results window error:", ex);
            }
        }

        /// <summary>
        /// Startup sequence on Loaded: saved queries and results are read from disk first. The
        /// query file from the login args is then loaded and, if RunQuery is set, run at once.
        /// _loginArgs must already be set by ReadParams or InitLoginArgs when this fires.
        /// </summary>
        private void MainUserControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            InitSearchQueries();
            InitSearchResults();
            LoadQuery(_loginArgs.QueryFile);
            if (_loginArgs.RunQuery)
            {
                ApplicationManager.SearchManager.RunSearch();
            }
        }

        private void Options_Click(object sender, RoutedEventArgs e)
        {
            ApplicationManager.OpenOptionsWindow();
        }

        private void DynamicHelp_Click(object sender, RoutedEventArgs e)
        {

            // A relative Uri's ToString returns the text unchanged, so File.Exists resolves it
            // against the process's current directory.
            Uri uri = new Uri("savVi-Analyst Help.chm", UriKind.Relative);
            string path = uri.ToString();

            if (!System.IO.File.Exists(path))
            {
                var userMessage = new UserMessage(ImageType.ERROR, Properties.Resources.CAPTION_HELP_ERROR, Properties.Resources.MSG_HELP_ERROR);
                userMessage.ShowDialog();
                return;
            }

            // Opens the help file at its table of contents with no owner control.
            System.Windows.Forms.Help.ShowHelp(null, path, System.Windows.Forms.HelpNavigator.TableOfContents);
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            var about = new HelpAbout();
            about.ShowDialog();
        }

        private void ConfigurationIssuesReport_Click(object sender, RoutedEventArgs e)
        {
           // Builds the report from the gateway web service and the sensors the query manager
           // lists as disabled, fills it, then shows it as a dialog.
           var output = new ConfigurationIssuesReport(QueryManager_.ViGatewayWrapper.WSViGateway, QueryManager_.SearchOnGarsaRenDisabledSensors);
           output.CreateConfigurationIssuesReport(null, QueryManager_.ResultsDisplayMode, false, false);
           output.ShowDialog();
        }

        private void MapManagementToolMngr_Click(object sender, RoutedEventArgs e)
        {
            MapManagementView.MapMainWindow wnd = new MapManagementView.MapMainWindow();
            // Starts the map tool with the web service wrapper and the surface-plane setting, then
            // reloads the maps into the search manager.
            wnd.Start(ApplicationManager.WSWrapper, WPFUtils.AppType.SavViAnalyst, ApplicationManager.SettingsManager.DrawSurfacePlane);
            ApplicationManager.SearchManager.GetMapsFromWS();
        }

        #endregion

        public void SelectCameras(List<string> cameras)
        {
            ApplicationManager.SearchManager.SelectCameras(cameras);
        }

        /// <summary>
        /// Loads a query file and optionally runs it at once, the same steps the Loaded handler
        /// takes with the login args.
        /// </summary>
        public void LoadQuery(string fileName, bool runQuery)
        {
            LoadQuery(fileName);
            if (runQuery)
            {
                ApplicationManager.SearchManager.RunSearch();
            }

        }

        public void Connect(int connectionId, object target)
        {
        }

        /// <summary>
        /// Clicking reconnect raises FailedLbsReconnected so the host can retry.
        /// </summary>
        private void btn_Reconnect_Click(object sender, RoutedEventArgs e)
        {
            if (FailedLbsReconnected != null)
                FailedLbsReconnected(this, new EventArgs());
        }

        /// <summary>
        /// Lets a saved search results file name only the types that a SearchResultsSerialize holds.
        /// </summary>
        private class SearchResultsBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the named type with throwOnError true, so an unknown type throws. For
            /// arrays it checks the element type, one level deep. It accepts primitives, string,
            /// DateTime, System.Windows.Size and any type from the assembly of
            /// SearchResultsSerialize or of ViGateway.Box. Anything else raises
            /// SerializationException, which the load and merge paths catch.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                Type element = type.IsArray ? type.GetElementType() : type;
                if (element.IsPrimitive || element == typeof(string) || element == typeof(DateTime) || element == typeof(System.Windows.Size)
                    || element.Assembly == typeof(SearchResultsSerialize).Assembly || element.Assembly == typeof(WSManager.ViGateway.Box).Assembly)
                    return type;
                throw new SerializationException("Unexpected type in search results file: " + type);
            }
        }
    }
}
