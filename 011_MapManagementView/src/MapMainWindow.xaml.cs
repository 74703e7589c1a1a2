/*
 * Hosts map management in a modal window. Start picks the icon by application type and builds a
 * MapsDataManager over the gateway wrapper. It then initialises the tab control with that manager,
 * registers the manager's events and blocks in ShowDialog until the window closes. When the tab
 * control unloads, both the manager and the tab control unregister their events. A close request
 * is cancelled whenever the tab control's Close returns false.
 */
using System.Windows;

using log4net;

using WSManager;

using WPFUtils;
using MapManagementView.Properties;


namespace MapManagementView
{
    public partial class MapMainWindow
    {
        private static ILog s_Log = LogManager.GetLogger(typeof(MapMainWindow));

        public ViGatewayWrapper WSWrapper_
        {
            get;
            set;
        }

        public MapsDataManager Map_Manager
        {
            get;
            set;
        }

        public MapMainWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The manager must exist before InitMapManagement receives it. An application type other
        /// than the two handled keeps the window's default icon.
        /// </summary>
        public void Start(ViGatewayWrapper wsWrapper, AppType appType, bool drawSurfacePlane)
        {
            s_Log.Info("Start Map Management");

            if (appType == AppType.InstantSearch)
            {
                Icon = BitmapUtils.IconToImageSource(Properties.Resources.Vi_InstantSearch);
            }
            else if (appType == AppType.Configuration)
            {
                Icon = BitmapUtils.IconToImageSource(Properties.Resources.VI_Config);
            }

            WSWrapper_ = wsWrapper;

            Map_Manager = new MapsDataManager(WSWrapper_);
            MapManagementTabControl.InitMapManagement(Map_Manager, drawSurfacePlane);
            Map_Manager.RegisterEvents();

            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowDialog();

            
        }

        private void MapManagementTabControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Map_Manager.UnRegisterEvents();
            MapManagementTabControl.UnRegisterEvents();
        }

        /// <summary>
        /// Close returning false keeps the window open.
        /// </summary>
        private void DialogWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Close if nessesary
            e.Cancel = !MapManagementTabControl.Close();
        }

        private void MapManagementTabControl_CloseWindow(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
