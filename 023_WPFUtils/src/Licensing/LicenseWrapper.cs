/*
 * Exposes the license operations of a ViGateway web-service proxy. The control methods start
 * asynchronous calls tagged with the wrapper's NextUserState. Matching Completed handlers log the
 * outcome, show a message box for most outcomes, and re-raise a bool through this class's events.
 * RegisterEvents has to run before the calls are started, or the results never reach subscribers.
 * GetSerialNumber is the one blocking call, and LoadLicenseFile does its file reading locally
 * before it uploads.
 */
using log4net;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Drawing.Text;
using System.Drawing.Printing;
using WSManager;
using WSManager.ViGateway;


namespace WPFUtils.Licensing
{
    public class LicenseWrapper
    {
        //server
        private ViGatewayWrapper WSWrapper_;
        /// <summary>
        /// One logger is shared by all instances. Both the upload path and the completion handlers
        /// write to it.
        /// </summary>
        static private log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(LicenseWrapper));

        #region WSViGateway LicenseWrapper events

        /// <summary>
        /// The bool is the completed call's outcome. For the file upload it means "no error was
        /// reported", not a service result value.
        /// </summary>
        public delegate void LicenseEventHandler(object sender, bool result);

        public event LicenseEventHandler LicenseServerConnectedEvent;
        public event LicenseEventHandler ActivateLicenseEvent;
        public event LicenseEventHandler ActivateEvaluationLicenseEvent;
        public event LicenseEventHandler ActivateKeyEvent;
        public event LicenseEventHandler SetSerialNumberEvent;
        public event LicenseEventHandler LoadLicenseFileEvent;
        #endregion

        #region Constructors

        /// <summary>
        /// The wrapper is stored as given. RegisterEvents and UnregisterEvents skip their work when
        /// it is null, but the control methods dereference it directly.
        /// </summary>
        public LicenseWrapper(ViGatewayWrapper wsWrapper)
        {
            WSWrapper_ = wsWrapper;
        }

        #endregion

        #region Control Methods

        /// <summary>
        /// This returns at once. The answer arrives in
        /// WSViGateway_LicenseIsActivationServerAvailableCompleted and then in
        /// LicenseServerConnectedEvent.
        /// </summary>
        public void LicenseIsActivationServerAvailable()
        {
            WSWrapper_.WSViGateway.LicenseIsActivationServerAvailableAsync(WSWrapper_.NextUserState);
        }

        /// <summary>
        /// The outcome comes back through WSViGateway_LicenseActivateLicenseCompleted and
        /// ActivateLicenseEvent.
        /// </summary>
        public void ActivateLicense(string serialNumber)
        {
            WSWrapper_.WSViGateway.LicenseActivateLicenseAsync(serialNumber, WSWrapper_.NextUserState);
        }

        /// <summary>
        /// The customer details go to the service unchanged. The outcome is reported through
        /// ActivateEvaluationLicenseEvent.
        /// </summary>
        public void ActivateEvaluationLicense(CustomerInfo customerInfo)
        {
            WSWrapper_.WSViGateway.LicenseActivateEvaluationAsync(customerInfo, WSWrapper_.NextUserState);
        }

        /// <summary>
        /// Completion is handled in WSViGateway_LicenseSetLicenseSerialNumberCompleted, which
        /// raises SetSerialNumberEvent.
        /// </summary>
        public void SetSerialNumber(string serialNumber)
        {
            WSWrapper_.WSViGateway.LicenseSetLicenseSerialNumberAsync(serialNumber, WSWrapper_.NextUserState);
        }

        /// <summary>
        /// This is a synchronous service call that blocks the caller. The empty initial value is
        /// replaced by whatever the out parameter receives.
        /// </summary>
        public string GetSerialNumber()
        {
            string sn = string.Empty;
            WSWrapper_.WSViGateway.LicenseGetLicenseSerialNumber(out sn);
            return sn;
        }

        /// <summary>
        /// True only means the file was read and the upload started. Whether the service accepted
        /// it arrives later through LoadLicenseFileEvent. False means a local failure, such as a
        /// missing or unreadable file, which is logged here.
        /// </summary>
        public bool LoadLicenseFile(string fileName)
        {
            try
            {
                using (BinaryReader br = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read)))
                {
                    long fileLength = br.BaseStream.Length;
                    // The whole file is read into memory in one call.
                    byte[] bContent = br.ReadBytes((int)fileLength);
                    string bcontentString = Convert.ToBase64String(bContent);
                    // Only the bare file name is sent, without its directory. The content travels
                    // as Base64 text, so every 3 bytes become 4 characters.
                    WSWrapper_.WSViGateway.LicenseApplyLicenseFileAsync(Path.GetFileName(fileName), bcontentString, WSWrapper_.NextUserState);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                s_log.Error("Activate license key error: ", ex);
                return false;
            }
        }

        #endregion Control Methods

        #region WSViGateway event handlers

        /// <summary>
        /// Must run before any control method, or completions go unhandled. Calling it twice
        /// subscribes each handler twice, so each completion would show its message boxes twice.
        /// </summary>
        public void RegisterEvents()
        {
            if (WSWrapper_ != null)
            {
                WSWrapper_.WSViGateway.LicenseSetLicenseSerialNumberCompleted += new LicenseSetLicenseSerialNumberCompletedEventHandler(WSViGateway_LicenseSetLicenseSerialNumberCompleted);
                WSWrapper_.WSViGateway.LicenseApplyLicenseFileCompleted += new LicenseApplyLicenseFileCompletedEventHandler(WSViGateway_LicenseApplyLicenseFileCompleted);
                WSWrapper_.WSViGateway.LicenseActivateEvaluationCompleted += new LicenseActivateEvaluationCompletedEventHandler(WSViGateway_LicenseActivateEvaluationCompleted);
                WSWrapper_.WSViGateway.LicenseIsActivationServerAvailableCompleted += new LicenseIsActivationServerAvailableCompletedEventHandler(WSViGateway_LicenseIsActivationServerAvailableCompleted);
                WSWrapper_.WSViGateway.LicenseActivateLicenseCompleted += new LicenseActivateLicenseCompletedEventHandler(WSViGateway_LicenseActivateLicenseCompleted);
            }
        }

        /// <summary>
        /// A newly built delegate still removes the handler added earlier, because delegates
        /// compare equal when they share target and method.
        /// </summary>
        public void UnregisterEvents()
        {
            if (WSWrapper_ != null)
            {
                WSWrapper_.WSViGateway.LicenseSetLicenseSerialNumberCompleted -= new LicenseSetLicenseSerialNumberCompletedEventHandler(WSViGateway_LicenseSetLicenseSerialNumberCompleted);
                WSWrapper_.WSViGateway.LicenseApplyLicenseFileCompleted -= new LicenseApplyLicenseFileCompletedEventHandler(WSViGateway_LicenseApplyLicenseFileCompleted);
                WSWrapper_.WSViGateway.LicenseActivateEvaluationCompleted -= new LicenseActivateEvaluationCompletedEventHandler(WSViGateway_LicenseActivateEvaluationCompleted);
                WSWrapper_.WSViGateway.LicenseIsActivationServerAvailableCompleted -= new LicenseIsActivationServerAvailableCompletedEventHandler(WSViGateway_LicenseIsActivationServerAvailableCompleted);
                WSWrapper_.WSViGateway.LicenseActivateLicenseCompleted -= new LicenseActivateLicenseCompletedEventHandler(WSViGateway_LicenseActivateLicenseCompleted);
            }
        }

        /// <summary>
        /// Both outcomes show a message box. Subscribers only receive e.Result after the user has
        /// dismissed the modal box.
        /// </summary>
        private void WSViGateway_LicenseActivateLicenseCompleted(object sender, LicenseActivateLicenseCompletedEventArgs e)
        {
            if (!e.Result)
            {
                s_log.Error("Activate license error: " + e.Error);
                MessageBox.Show(Properties.Resource.RES_ERROR_ACTIVATE_LICENSE, Properties.Resource.RES_ACTIVATE_LICENSE);
            }
            else
            {
                s_log.Info("Activate license was completed successfully.");
                MessageBox.Show(Properties.Resource.RES_LICENSE_COMPLETED, Properties.Resource.RES_ACTIVATE_LICENSE);
            }

            if (ActivateLicenseEvent != null)
            {
                ActivateLicenseEvent(this, e.Result);
            }
        }

        /// <summary>
        /// Success is judged by e.Error alone, because this completion carries no result value. No
        /// message box is shown here.
        /// </summary>
        void WSViGateway_LicenseApplyLicenseFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                s_log.Error("Load license file error: " + e.Error);
            }
            else
            {
                s_log.Info("Load license file successfully.");
            }

            if (LoadLicenseFileEvent != null)
            {
                LoadLicenseFileEvent(this, e.Error == null);
            }
        }

        /// <summary>
        /// Only a failure shows a box, and that box takes its title from the load-license-file
        /// resource. Success is logged only.
        /// </summary>
        void WSViGateway_LicenseSetLicenseSerialNumberCompleted(object sender, LicenseSetLicenseSerialNumberCompletedEventArgs e)
        {
            if (!e.Result)
            {
                s_log.Error("Apply serial number error: " + e.Error);
                MessageBox.Show(Properties.Resource.RES_SET_SERIAL_NUMBER_ERROR, Properties.Resource.RES_LOAD_LICENSE_FILE);
            }
            else
            {
                s_log.Info("Apply serial number successfully.");
            }

            if (SetSerialNumberEvent != null)
            {
                SetSerialNumberEvent(this, e.Result);
            }
        }

        /// <summary>
        /// Both branches show a box, so ActivateEvaluationLicenseEvent fires only after the user
        /// closes it.
        /// </summary>
        void WSViGateway_LicenseActivateEvaluationCompleted(object sender, LicenseActivateEvaluationCompletedEventArgs e)
        {
            if (!e.Result)
            {
                s_log.Error("Activate eEvaluation license error: " + e.Error);
                MessageBox.Show(Properties.Resource.RES_ERROR_EVALUATION, Properties.Resource.RES_ACTIVATE_EVALUATION);
            }
            else
            {
                s_log.Info("Activate eEvaluation license was completed successfully.");
                MessageBox.Show(Properties.Resource.RES_EVALUATION_COMPLETED, Properties.Resource.RES_ACTIVATE_EVALUATION);
            }

            if (ActivateEvaluationLicenseEvent != null)
            {
                ActivateEvaluationLicenseEvent(this, e.Result);
            }
        }

        /// <summary>
        /// A missing server connection shows a box. A reachable server is only logged before
        /// subscribers are told.
        /// </summary>
        void WSViGateway_LicenseIsActivationServerAvailableCompleted(object sender, LicenseIsActivationServerAvailableCompletedEventArgs e)
        {
            if (!e.Result)
            {
                s_log.Error("There is no connection with activate license server.");
                MessageBox.Show(Properties.Resource.RES_NO_CONNECTION, Properties.Resource.RES_ACTIVATE_LICENSE);
            }
            else
            {
                s_log.Info("License server connected.");
            }
            if (LicenseServerConnectedEvent != null)
            {
                LicenseServerConnectedEvent(this, e.Result);
            }
        }

        #endregion


    }
}
