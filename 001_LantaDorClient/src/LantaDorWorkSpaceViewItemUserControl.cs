/*
 * Hosts a WPF main control inside a video-client view item and connects it to a gateway server
 * whose address, ports and credentials come from the plug-in's stored configuration item. The
 * constructor switches the process working directory to the plug-in's folder, configures logging
 * from a config file there and loads a skin; Close restores the saved directory. Init fetches the
 * first configuration item, builds a GatewayConfig from its properties and logs the WPF control
 * in. When that control reports a failed reconnect, the same lookup and login run again, and the
 * cfg field holds the most recently built configuration.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using VideoOS.Platform;
using VideoOS.Platform.Client;

using WPFUtils;

using LantaDor.Properties;



using log4net;

using Agent.WPF.Themes.Skins;


using System.Windows.Forms.Integration;




namespace LantaDor.Client
{
    /// <summary>
    /// The main ViewItem plugin user control for the ViewItem with kind LantaDor.
    /// The ViewItem content is defined in System.Windows.Forms style. WPF can also be used.
    /// </summary>
    public class LantaDorWorkSpaceViewItemUserControl : ViewItemUserControl
    {
        /// <summary>
        /// Logger named after the declaring type, shared by all instances.
        /// </summary>
        private static readonly ILog s_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Last configuration built by GetConfig, which overwrites it on every call; the reconnect
        /// handler reads it right after rebuilding it.
        /// </summary>
        Common.Utils.GatewayConfig cfg;
      
        /// <summary>
        /// Skin currently loaded, kept so a later LoadDarkSkin call can unload it before loading
        /// another.
        /// </summary>
        Skin _loadedSkin = null;
        /// <summary>
        /// Working directory in force before the constructor changed it; Close sets it back.
        /// </summary>
        private string _curDirectory = null;
        #region Private properties

        #endregion

        #region Initialization

        /// <summary>
        /// The image resources of the parts name System.Resources.Extensions 4.0.0.0 as their reader; the host
        /// has no binding redirect to the one beside LantaDor.dll, so the plug-in answers that request itself.
        /// </summary>
        static LantaDorWorkSpaceViewItemUserControl()
        {
            // The handler returns null for every other assembly, so the runtime keeps resolving
            // those normally; for that one name it loads the DLL from the folder that holds this
            // plug-in's own assembly.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => new AssemblyName(args.Name).Name != "System.Resources.Extensions" ? null
                : Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(LantaDorWorkSpaceViewItemUserControl).Assembly.Location), "System.Resources.Extensions.dll"));
        }

        /// <summary>
        /// Creates a new instance of the LantaDorWorkSpaceViewItemUserControl class.
        /// </summary>
        public LantaDorWorkSpaceViewItemUserControl()
            : base()
        {
            InitializeComponent();
            // Saved before the change below so Close can put it back.
            _curDirectory = Directory.GetCurrentDirectory();

            // From here on, relative paths such as the skin path below are relative to the
            // plug-in's folder. The change applies to the whole process, not just this control.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            // The config file is looked for beside the plug-in; when it is absent, Configure is
            // skipped.
            FileInfo f = new FileInfo(Directory.GetCurrentDirectory() + "\\LantaDor.dll.config");

            if (f.Exists) log4net.Config.XmlConfigurator.Configure(f);
            LoadDarkSkin();
            s_log.Info("Set current directory: " + Directory.GetCurrentDirectory());
        
            // Lets the host apply its theme to this control.
            VideoOS.Platform.ClientControl.Instance.RegisterUIControlForAutoTheming(this);    
           


        }

        private void LoadDarkSkin()
        {
            try
            {
                // Unloading first keeps a single skin loaded if this method runs more than once.
                if (_loadedSkin != null)
                    _loadedSkin.Unload();


                // Relative path; the constructor has already made the plug-in folder the working
                // directory.
                string path = @"Skins\Vi-InstantSearch_DarkSkin.dll";
                s_log.Info("DarkSkin path: " + path);
                _loadedSkin = new DirectAssemblySkin("Simple", path);

                _loadedSkin.Load();
            }
            catch(Exception ex)
            {

                MessageBox.Show("1");
                // A skin failure is logged and construction carries on without a skin.
                s_log.Error("LoadDarkSkin error: " + ex.Message);
        }
        }
        /// <summary>
        /// Called when the user adds your item to the view or restores the Smart Client.
        /// Note that the plugin can be added to the view in both setup and live mode.
        /// </summary>
        public override void Init()
        {
            s_log.Info("Starting LantaDor plugin: " + Common.Utils.GetMIPAppName() + ", version: " + LantaDor.Common.Utils.GetPluginVersion(), null);

            // Null means no configuration was found or the lookup threw; in that case no control
            // is created and the view item stays empty.
            VideoOS.Platform.Item configItem = InitItem();

            if (configItem != null)
            {
                s_log.Info("Initializing...", null);
                InitWebService(configItem);
            }
        }

        /// <summary>
        /// Returns the first configuration item of this plug-in's kind, or null. With none
        /// configured, the user first sees a dialog asking for server settings; exceptions are
        /// logged and also yield null. Both Init and the reconnect handler call it, so the dialog
        /// can also appear during a reconnect.
        /// </summary>
        private VideoOS.Platform.Item InitItem()
        {
    
            List<VideoOS.Platform.Item> rootItems = new List<VideoOS.Platform.Item>();
            try
            {
                EnvironmentManager.Instance.EnableConfigurationChangedService = true;
                EnvironmentManager.Instance.TraceFunctionCalls = true;
                // Get all the relevant configurations

                s_log.Info("Getting configuration items");
                rootItems = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(LantaDorDefinition.LantaDorPluginId, null, LantaDorDefinition.LantaDorKind);
                s_log.Info("items.count: " + rootItems.Count);
             
                if (rootItems.Count == 0)
                {
                    UserMessage mes = new UserMessage(ImageType.Information, LantaDor.Properties.Resources.CAPTION_INFORMATION, LantaDor.Properties.Resources.RES_SERVER_SETTINGS);
                    mes.ShowDialog();
                    return null;
                }
              
            }
            catch (Exception ex)
            {
                s_log.Error("Exception while retrieving configuration items:");
                s_log.Error(ex.ToString());
                return null;
            }

            // Only the first item is used when several exist.
            return rootItems[0];
        }

        /// <summary>
        /// Builds the WPF control, logs it in and hosts it in panel1 through an ElementHost. Login
        /// runs before the control is attached. Exceptions from building or logging in are logged
        /// rather than thrown, so Init completes with an empty view item.
        /// </summary>
        private void InitWebService(VideoOS.Platform.Item configItem)
        {
         
            s_log.Info("Initializing Vi-Gateway...");
            // This local refers to the same object that GetConfig also stores in the cfg field.
            Common.Utils.GatewayConfig cfg = GetConfig(configItem);

            try
            {
                try
                {
                    LantaDorControl = new System.Windows.Forms.Integration.ElementHost();
                    LantaDorControl.Dock = System.Windows.Forms.DockStyle.Fill;

                    // host in parent
                    this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;

                    mainUserControl1 = new Client.MainUserControl(); ;
                    mainUserControl1.Login(cfg.PrimaryServerIP, cfg.BackupServerIP, cfg.PrimaryServerPort.ToString(), cfg.BackupServerPort.ToString(), cfg.UserName, cfg.Password, cfg.isWinAuthentication);
                    // Subscribed so that a failed reconnect reloads the configuration and logs in
                    // again.
                    mainUserControl1.FailedLbsReconnected +=new EventHandler(mainUserControl1_FailedLbsReconnected);
                    LantaDorControl.Child = mainUserControl1;
                    panel1.Controls.Add(LantaDorControl);
                }
                catch (Exception ex)
                {
                    s_log.Info(ex.Message);
                }
            }
            catch (Exception)
            {
                s_log.Info("Failed to connect to WS: server: " + cfg.PrimaryServerIP);
            }
           
        }

        /// <summary>
        /// Rereads the configuration item instead of reusing the stored config, so settings changed
        /// since Init apply to the next login. Errors are logged and not rethrown.
        /// </summary>
        void mainUserControl1_FailedLbsReconnected(object sender, EventArgs e)
        {
            try
            {
                VideoOS.Platform.Item configItem = InitItem();

                if (configItem != null)
                {
                    cfg = GetConfig(configItem);
                    // FAIL LBS
                    mainUserControl1.Login(cfg.PrimaryServerIP, cfg.BackupServerIP, cfg.PrimaryServerPort.ToString(), cfg.BackupServerPort.ToString(), cfg.UserName, cfg.Password, cfg.isWinAuthentication);
                    
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Reconnect error: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps the configuration item's properties onto a new GatewayConfig, filling defaults for
        /// missing keys, and stores it in cfg as well as returning it. The primary address has no
        /// default and stays unset when its key is missing.
        /// </summary>
        private Common.Utils.GatewayConfig GetConfig(VideoOS.Platform.Item configItem)
        {
            cfg = new Common.Utils.GatewayConfig();
            cfg.UserName = cfg.Password = string.Empty;
            cfg.BackupServerIP = string.Empty;
            cfg.BackupServerPort = 0;
            // These reconnect and log settings are fixed here, not read from the item.
            cfg.NumOfReconnects = 3;

            cfg.logPath = @"..\logs";
            cfg.logFilePrefix = "AnalyticsOverlay";
            cfg.logDays = 8;
     
            if (configItem.Properties.ContainsKey("ViServerAddrAnalyst"))
            {
                cfg.PrimaryServerIP = configItem.Properties["ViServerAddrAnalyst"];
            }

            if (configItem.Properties.ContainsKey("WebServerPortAnalyst"))
            {
                // A non-numeric value makes Convert.ToInt32 throw out of this method.
                cfg.PrimaryServerPort = Convert.ToInt32(configItem.Properties["WebServerPortAnalyst"]);
            }
            else
            {
                cfg.PrimaryServerPort = 8080;
            }

            if (configItem.Properties.ContainsKey("SecondaryViServerAddrAnalyst"))
            {
                cfg.BackupServerIP = configItem.Properties["SecondaryViServerAddrAnalyst"];
            }
    
            if (configItem.Properties.ContainsKey("WebServerUserNameAnalyst"))
            {
                cfg.UserName = configItem.Properties["WebServerUserNameAnalyst"];
            }
            else
            {
                cfg.UserName = "admin";
            }

            if (configItem.Properties.ContainsKey("WebServerPasswordAnalyst"))
            {
                cfg.Password = configItem.Properties["WebServerPasswordAnalyst"];
            }
            else
            {
                cfg.Password = "Master";
            }

            if (configItem.Properties.ContainsKey("IsLocalAnalyst"))
            {
                // Only the string "1" sets local; any other value clears it, and a missing key
                // defaults to true.
                cfg.isLocal = configItem.Properties["IsLocalAnalyst"] == "1" ? true : false;
            }
            else
            {
                cfg.isLocal = true;
            }
            // 0 basic = first option in combobox
            // 1 NTLM
            // 2 windows defult
            if (configItem.Properties.ContainsKey("AuthenticationAnalyst"))
            {
                // Only "2" selects Windows authentication, matching the option list above; other
                // values give false, and a missing key leaves the field as the new GatewayConfig
                // set it.
                cfg.isWinAuthentication = configItem.Properties["AuthenticationAnalyst"] == "2" ? true : false;
            }
          

            try
            {
                // There is no key check here; if reading or converting the backup port fails, the
                // catch substitutes 8080.
                cfg.BackupServerPort = Convert.ToInt32(configItem.Properties["SecondaryWebServerPortAnalyst"]);
            }
            catch
            {
                cfg.BackupServerPort = 8080;
            }
      
            // Only the primary address and port are logged, not the credentials.
            s_log.Info("Vi-Gateway configuration: ");
            s_log.Info("Vi-Server IP: " + cfg.PrimaryServerIP);
            s_log.Info("Vi-Server Port: " + cfg.PrimaryServerPort.ToString());
          
            return cfg;
        }

        /// <summary>
        /// Writes a log line and does nothing else.
        /// </summary>
        public void CloseGateway()
        {
            s_log.Info("Closing Vi-Gateway...");
        }

        /// <summary>
        /// Stops the WPF control if one was created, then restores the directory saved in the
        /// constructor. Both steps share one try, so an exception from Exit means the directory is
        /// not restored.
        /// </summary>
        public override void Close()
        {
            try
            {
                if (mainUserControl1 != null)
                    mainUserControl1.Exit();

          
                Directory.SetCurrentDirectory(_curDirectory);
                s_log.Info("Set current directory: " + _curDirectory);
            }
            catch (Exception e)
            {
                s_log.Error(e.Message);
            }

        }
        #endregion
        #region ViewItemManager overrides

        /// <summary>
        /// Parameter defining if the toolbar should be shown in the ViewItem.
        /// The toolbar should be shown if relevant to the plugin functionality.
        /// </summary>
        public override bool ShowToolbar
        {
            // Always false, so the host shows no toolbar for this item.
            get { return false; }
        }
        #endregion
        #region Event handlers

        /// <summary>
        /// Handles what happens when the LantaDorWorkSpaceViewItemUserControl is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewItemUserControlClick(object sender, EventArgs e)
        {
            // Hands the click to the base class so the host sees it as a view item click.
            FireClickEvent();
        }

        /// <summary>
        /// Handles what happens when the LantaDorWorkSpaceViewItemUserControl is double clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewItemUserControlDoubleClick(object sender, EventArgs e)
        {
            FireDoubleClickEvent();
        }
        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on the disposing path.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(880, 528);
            this.panel1.TabIndex = 0;
            // 
            // LantaDorControlWorkSpaceViewItemUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Name = "LantaDorControlWorkSpaceViewItemUserControl";
            this.Size = new System.Drawing.Size(880, 528);
            this.Click += new System.EventHandler(this.ViewItemUserControlClick);
            this.DoubleClick += new System.EventHandler(this.ViewItemUserControlDoubleClick);
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Created in InitWebService; stays null when no configuration item was found.
        /// </summary>
        System.Windows.Forms.Integration.ElementHost LantaDorControl;
        /// <summary>
        /// Null until InitWebService creates it, which is why Close checks it before calling Exit.
        /// </summary>
        MainUserControl mainUserControl1;
      
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;


    }
}
