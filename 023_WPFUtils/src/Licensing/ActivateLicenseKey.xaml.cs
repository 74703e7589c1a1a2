/*
 * Lets the user pick a licence file and activate it, and checks the gateway's licence state at
 * start-up. The ActivateLicenseKey window keeps the chosen path in FileName and passes it to a
 * LicenseWrapper built from the gateway wrapper. It then waits for that wrapper's
 * LoadLicenseFileEvent to learn the outcome. User buttons stay disabled from the load request
 * until that event arrives. The window closes on success and stays open for another try on
 * failure. ActivationLicenseManager separately asks the gateway for its licence state, maps it to
 * a LicenseErrorStatusResponse, and logs and shows an error for unreadable licences.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;
using WSManager;
using System.IO;
using log4net;
using WSManager.ViGateway;

namespace WPFUtils.Licensing
{
    #region ActivateLicenseKey

    public partial class ActivateLicenseKey
    {

        private static readonly ILog s_log = LogManager.GetLogger(typeof(ActivateLicenseKey));       
        private ViGatewayWrapper WSWrapper_;
        private LicenseWrapper LicenseWrapper_;
        public string ActivationKey { get; set; }
        /// <summary>
        /// Set to true only when the load event reports success, just before the window closes, so
        /// a caller can read it after the dialog returns.
        /// </summary>
        public bool ActivateKeyResult { get; set; }
        private bool HasSerialNumber_;

        #region Visual Element Property Wrappers

        #region FileName - Bind this to the selected string

        /// <summary>
        /// Registered without a default value, so FileName is null until a file is browsed or
        /// bound; File.Exists returns false for null, so Activate refuses to load before a path is
        /// set.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register("FileName",
                                        typeof(string),
                                        typeof(ActivateLicenseKey),
                                        new UIPropertyMetadata()
                                        );

        public string FileName
        {
            get { return (string)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        #endregion

        #region EnableUserOperation - Enables Load and Close Button
        /// <summary>
        /// Defaults to true; the Activate handler clears it while a load is pending, and the load
        /// event handler sets it back whatever the outcome.
        /// </summary>
        public static readonly DependencyProperty EnableUserOperationProperty =
            DependencyProperty.Register("EnableUserOperation",
                                        typeof(bool),
                                        typeof(ActivateLicenseKey),
                                        new UIPropertyMetadata(true)
                                        );

        public bool EnableUserOperation
        {
            get { return (bool)GetValue(EnableUserOperationProperty); }
            set { SetValue(EnableUserOperationProperty, value); }
        }
        #endregion

        #endregion //Visual Element Property Wrappers

        #region Public Methods
        /// <summary>
        /// The wrapper's events are registered and this window subscribes to LoadLicenseFileEvent
        /// here; the Unloaded handler undoes both.
        /// </summary>
        public ActivateLicenseKey(ViGatewayWrapper wsWrapper)
        {
            InitializeComponent();

            WSWrapper_ = wsWrapper;
            ActivateKeyResult = false;
            EnableUserOperation = true;

            LicenseWrapper_ = new LicenseWrapper(wsWrapper);
            LicenseWrapper_.RegisterEvents();
            LicenseWrapper_.LoadLicenseFileEvent += new LicenseWrapper.LicenseEventHandler(LicenseWrapper__LoadLicenseFileEvent);
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Runs when the wrapper reports the load result. Buttons are re-enabled first, so after a
        /// failure the user can browse or retry once the error box is dismissed.
        /// </summary>
        void LicenseWrapper__LoadLicenseFileEvent(object sender, bool result)
        {
            EnableUserOperation = true;
            if (result)
            {
                ActivateKeyResult = true;
                Close();
                return;
            }
            System.Windows.MessageBox.Show(WPFUtils.Properties.Resource.RES_LIC_NOT_LOADED,
                            WPFUtils.Properties.Resource.RES_LIC_ERROR, 
                            MessageBoxButton.OK, 
                            MessageBoxImage.Error);
        }

        private void bt_Activate_Click(object sender, RoutedEventArgs e)
        {
            if(!File.Exists(FileName))
            {
                System.Windows.MessageBox.Show(WPFUtils.Properties.Resource.MSG_FILE_NOT_EXIST,
                            WPFUtils.Properties.Resource.RE_LICENSE_INFO,
                            MessageBoxButton.OK, 
                            MessageBoxImage.Warning);
                return;
            }

            // Disabling user operation before starting the load keeps a second Activate click from
            // starting another load until the result event comes back.
            EnableUserOperation = false;
            LicenseWrapper_.LoadLicenseFile((string)FileName);
        }


        private void bt_Browse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.Filter = WPFUtils.Properties.Resource.RES_XML_FILTER;

            // The working directory is saved before the dialog opens and restored after an OK
            // result, so choosing a file does not leave the process in the file's folder.
            string currentDir = System.Environment.CurrentDirectory;

            // Browsing always starts on the user's desktop rather than in the last folder used.
            openFileDlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            if (System.Windows.Forms.DialogResult.OK == openFileDlg.ShowDialog())
            {
                FileName = openFileDlg.FileName;
                System.Environment.CurrentDirectory = currentDir;
            }
        }

        private void bt_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Window Event
        /// <summary>
        /// Drops the event subscription and unregisters the wrapper's events that the constructor
        /// set up.
        /// </summary>
        private void ActivateLicenseKeyWin_Unloaded(object sender, RoutedEventArgs e)
        {
            LicenseWrapper_.LoadLicenseFileEvent -= new LicenseWrapper.LicenseEventHandler(LicenseWrapper__LoadLicenseFileEvent);
            if (LicenseWrapper_ != null)
            {
                LicenseWrapper_.UnregisterEvents();
            }
        }
        #endregion

    }
    #endregion //ActivateLicenseKey

    #region ActivationLicenseManager

    public class ActivationLicenseManager
    {
        private static readonly ILog s_log = LogManager.GetLogger(typeof(ActivationLicenseManager));
        private ViGatewayWrapper WSWrapper_;
        private bool LicenseServerNotConnected_;

        /// <summary>
        /// Reads the LicenseServerNotConnected app setting. A missing or empty value gives true,
        /// and so does "0"; any other text gives false, so "1" yields false.
        /// </summary>
        public ActivationLicenseManager(ViGatewayWrapper wsWrapper)
        {
            WSWrapper_ = wsWrapper;
            string sLicenseServerNotConnected = System.Configuration.ConfigurationManager.AppSettings.Get("LicenseServerNotConnected");
            if(sLicenseServerNotConnected == null || sLicenseServerNotConnected == string.Empty)
            {
                LicenseServerNotConnected_ = true;
                return;
            }
            LicenseServerNotConnected_ = sLicenseServerNotConnected == "0" ? true : false;
        }

        /// <summary>
        /// Returns NoLicense when no licence file exists and Error after showing details for parse
        /// or processing failures. For every other state it returns Ok, the value retVal starts
        /// with, including states the switch does not list.
        /// </summary>
        public LicenseErrorStatusResponse ValidateAndActivateLicense()
        {
            LicenseErrorStatusResponse retVal = LicenseErrorStatusResponse.Ok;

            SKUFile result = new SKUFile();
            LICENSEFILESTATE state = WSWrapper_.WSViGateway.LicenseGetLicenseState(out result);
            switch (state)
            {
                // No licence file on the gateway: the caller offers licence activation.
                case LICENSEFILESTATE.LICENSE_NONE:
                    retVal = LicenseErrorStatusResponse.NoLicense;
                    break;
                case LICENSEFILESTATE.LICENSE_PARSING_ERR:
                case LICENSEFILESTATE.LICENSE_PROCESSING_ERR:
                    DisplayLicenseError(result);
                    retVal = LicenseErrorStatusResponse.Error;
                    break;
                // Ok is returned for both NO_ERRORS and LICENSING_ERRORS; only the
                // parse/processing errors return Error.
                case LICENSEFILESTATE.LICENSE_NO_ERRORS:
                    // License is ok
                    break;
                case LICENSEFILESTATE.LICENSING_ERRORS:
                    // Some errors
                    break;
            }//switch (state)

            return retVal;
        }

        /// <summary>
        /// Builds one text from the file's ErrorDescription and the errorMsg of each purchased
        /// usage whose error is non-zero, each ending in CRLF. The full text is logged, but the
        /// dialog shows only fixed resource strings. A null file logs and shows nothing.
        /// </summary>
        private void DisplayLicenseError(SKUFile file)
        {
            if (file == null) return;
            string sErr = file.ErrorDescription + "\r\n";
            if (file.Purchased != null)
            {
                foreach (SKUUsage usage in file.Purchased)
                {
                    if (usage.error != 0)
                        sErr += usage.errorMsg + "\r\n";
                }
            }
            s_log.Error("Licenses errors: " + sErr);
            {
                UserMessage message = new UserMessage(ImageType.IMAGE_ERROR, WPFUtils.Properties.Resource.RES_LIC_ERROR, WPFUtils.Properties.Resource.RES_LICENSE_ERROR);
                message.ShowDialog();
            }
        }
    }
    #endregion //ActivationLicenseManager
}
