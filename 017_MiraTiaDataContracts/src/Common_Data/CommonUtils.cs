/*
 * Maps a packed uint sensor status to a display state and an icon path, and also holds small
 * static helpers. ConvertSensorStatusToSensorImageStatus tests bit masks through the Get*Status
 * methods in a fixed priority. LoadSensorImage turns that state, together with activity,
 * calibration, tree or main placement and camera mode, into a relative image path. Other helpers
 * build device names, compare entity names, walk the WPF visual tree, format bytes, map license
 * Guids from GuidDefinitions, check email text and look up VMS cameras. Methods that need settings
 * or the camera list fetch the data service from Caliburn.Micro's IoC container on every call, so
 * it must be registered first.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Media;
using BaseVideoPlugin;
using Caliburn.Micro;
using log4net;


namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// This class contain static functionality for commons actions
    /// </summary>
    public class CommonUtils
    {
        /// <summary>
        /// Event when sensor changed status
        /// </summary>
        public static event EventHandler SenStatusChanged;

        private static ILog s_log = LogManager.GetLogger(typeof(CommonUtils));
        /// <summary>
        /// Raises SenStatusChanged with the CommonUtils Type object as sender, because a static
        /// method has no instance to pass. With no subscribers the event is null and nothing
        /// happens.
        /// </summary>
        public static void SensorStatusChanged()
        {
            if (SenStatusChanged != null)
            {
                SenStatusChanged(typeof(CommonUtils), EventArgs.Empty);
            }
        }

        /// <summary>
        /// Convert a sensor status value to a sensor image status enum
        /// </summary>
        /// <param name="status">Sensor status</param>
        /// <returns></returns>
        public static SensorStatusImageEnum ConvertSensorStatusToSensorImageStatus(uint status)
        {
            // Zero means no bits are set, so it returns Disabled before any mask is tested.
            if (status == 0)
            {
                return SensorStatusImageEnum.Disabled;
            }
            // The checks below run in priority order and the first non-Normal result wins: a
            // malfunction from connection, license or video bits, then VideoIssue, then ASL, then
            // overwrite rule, then bandwidth optimization. For example 0x00080001 passes the
            // malfunction and video tests and returns AslInProgress. 0x00880001 also returns
            // AslInProgress, because ASL is tested before the overwrite rule.
            var videoStatus = GetVideoStatus(status);
            //Connection problem (server / agent)
            if (GetConnectStatus(status) == SensorStatusImageEnum.Malfunction ||
                GetLisenceStatus(status) == SensorStatusImageEnum.Malfunction || videoStatus == SensorStatusImageEnum.Malfunction)
            {
                return SensorStatusImageEnum.Malfunction;
            }
            // VideoIssue ranks below every malfunction but above the ASL, overwrite and bandwidth
            // states.
            if (videoStatus == SensorStatusImageEnum.VideoIssue)
            {
                return videoStatus;
            }
            //ASL in progress
            var aslStatus = GetASLStatus(status);
            if (aslStatus != SensorStatusImageEnum.Normal)
            {
                return aslStatus;
            }

            /* Overwrite Rule */
            var channelOverwriteStatus = GetOverwriteRuleStatus(status);
            if (channelOverwriteStatus != SensorStatusImageEnum.Normal)
            {
                return channelOverwriteStatus;
            }
            // This is the last fallback and returns only BwOptimization or Normal. A status with
            // only unrelated bits, such as 0x00000001, therefore yields Normal.
            return GetBwOptimizationStatus(status);

        }
        /// <summary>
        /// Tree paths start with ../Images/ and main-view paths with Images/, and the end of the
        /// name (ok, dis, asl, critical, error, warning, bw) follows the state. The path starts as
        /// the ok icon, so an active sensor whose state matches no branch keeps it.
        /// </summary>
        public static string LoadSensorImage(bool isActive, bool isCalibrated, uint status, bool isTree,
            CommonEnums.CameraMode cameraMode)
        {
            var source = string.Empty;
            source = (isTree) ? "../Images/tree_icon_sensor_ok.png" : "Images/main_icon_sensor_ok.png";

            // When ForceAllSensorsConnected is 1, the ok icon is returned before the PTZ
            // substitution at the end, so the path has no _ptz_ part even for a PTZ camera.
            var settings = IoC.Get<IDataService>().ViSettings.SettingsManager;
            if (settings.ForceAllSensorsConnected == 1)
            {
                return source;
            }

            // An inactive sensor gets the dis icon, and its status is not decoded.
            if (!isActive)
            {
                source = (isTree) ? "../Images/tree_icon_sensor_dis.png" : "Images/main_icon_sensor_dis.png";
            }
            else
            {
                var sensorStatus = ConvertSensorStatusToSensorImageStatus(status);
                // The asl icon exists only for the tree. In the main view, AslInProgress falls
                // through to the error icon if the sensor is uncalibrated and otherwise keeps ok.
                // The & on two bools evaluates both sides but gives the same result as &&.
                if ((sensorStatus == SensorStatusImageEnum.AslInProgress) & isTree)
                {
                    source = "../Images/tree_icon_asl.png";
                }
                else if (sensorStatus == SensorStatusImageEnum.Malfunction)
                {
                    source = (isTree)
                        ? "../Images/tree_icon_sensor_critical.png"
                        : "Images/main_icon_sensor_critical.png";
                }
                else if ((!isCalibrated || sensorStatus == SensorStatusImageEnum.VideoIssue))
                {
                    // An uncalibrated sensor shows the error icon even when the state is
                    // OverwriteRule or BwOptimization, because this branch is tested first. Only
                    // Malfunction, and ASL in the tree, outrank it.
                    source = (isTree) ? "../Images/tree_icon_sensor_error.png" : "Images/main_icon_sensor_error.png";
                }
                else if (sensorStatus == SensorStatusImageEnum.OverwriteRule)
                {
                    source = (isTree)
                        ? "../Images/tree_icon_sensor_warning.png"
                        : "Images/main_icon_sensor_warning.png";
                }
                else if (sensorStatus == SensorStatusImageEnum.BwOptimization)
                {
                    source = (isTree)
                        ? "../Images/tree_icon_sensor_bw.png"
                        : "Images/main_icon_sensor_bw.png";
                }
            }

            // PTZ paths insert ptz after _sensor_, so Images/main_icon_sensor_ok.png becomes
            // Images/main_icon_sensor_ptz_ok.png. The tree asl icon has no _sensor_ part and stays
            // unchanged.
            if (cameraMode == CommonEnums.CameraMode.PTZ)
            {
                source = source.Replace("_sensor_", "_sensor_ptz_");
            }

            return source;
        }

        /// <summary>
        /// Gets the ASL status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public static SensorStatusImageEnum GetASLStatus(uint status)
        {
            // Both bit 0x00000001 and bit 0x00080000 must be set; either one alone returns Normal.
            if (((status & 0x00000001) > 0) && ((status & 0x00080000) > 0))
            {
                //ASL in progress
                return SensorStatusImageEnum.AslInProgress;
            }
            return SensorStatusImageEnum.Normal;
        }

        /// <summary>
        /// Gets the connect status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public static SensorStatusImageEnum GetConnectStatus(uint status)
        {
            // Any one of bits 0x8, 0x4 or 0x00400000 reports Malfunction. Bit 0x4 is also tested
            // by GetVideoStatus and GetVideoConnectStatus.
            if (((status & 0x00000008) > 0) || ((status & 0x00000004) > 0) || ((status & 0x00400000) > 0))
                //Connection problem (server / agent)
            {
                return SensorStatusImageEnum.Malfunction;
            }
            return SensorStatusImageEnum.Normal;
        }

        public static SensorStatusImageEnum GetOverwriteRuleStatus(uint status)
        {
            // Requires bit 0x00000001 together with 0x00800000, the same pairing as the ASL check.
            if (((status & 0x00000001) > 0) && ((status & 0x00800000) > 0))
            {
                return SensorStatusImageEnum.OverwriteRule;
            }
            return SensorStatusImageEnum.Normal;
        }

        public static SensorStatusImageEnum GetBwOptimizationStatus(uint status)
        {
            // This bit is tested alone, without the 0x00000001 bit that the ASL and overwrite
            // checks require.
            if ((status & 0x01000000) > 0)
            {
                return SensorStatusImageEnum.BwOptimization;
            }
            return SensorStatusImageEnum.Normal;
        }

        public static SensorStatusImageEnum GetLisenceStatus(uint status)
        {
            // The single bit 0x00000400 maps to Malfunction, which the converter ranks the same as
            // a connection failure.
            if ((status & 0x00000400) > 0)
            {
                return SensorStatusImageEnum.Malfunction;
            }
            return SensorStatusImageEnum.Normal;
        }

        public static SensorStatusImageEnum GetVideoConnectStatus(uint status)
        {
            //Connection problem of video of any type (file/dvpc)
            if ((status & 0x00000004) > 0)
            {
                return SensorStatusImageEnum.Malfunction;
            }
            return SensorStatusImageEnum.Normal;
        }


        /// <summary>
        /// Gets the video status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public static SensorStatusImageEnum GetVideoStatus(uint status)
        {
            /*if it's critical video issue, need to show critical problem*/

            if ((((status & 0x00000004) > 0) ||
                 ((status & 0x00000010) > 0) ||
                 ((status & 0x00000040) > 0) ||
                 ((status & 0x00000100) > 0) ||
                 ((status & 0x00000200) > 0) ||
                 ((status & 0x00000080) > 0) ||
                 ((status & 0x00000800) > 0)))
            {
                return SensorStatusImageEnum.Malfunction;
            }
            // This is checked only after the seven malfunction bits, so 0x00100010 gives
            // Malfunction rather than VideoIssue.
            if ((status & 0x00100000) > 0)
            {
                return SensorStatusImageEnum.VideoIssue;
            }
            return SensorStatusImageEnum.Normal;
        }


        /// <summary>
        /// Looks only at connection bits and ignores license, ASL and the other video bits. So
        /// 0x00000010 gives Normal here but Malfunction from
        /// ConvertSensorStatusToSensorImageStatus.
        /// </summary>
        public static SensorStatusImageEnum GetPlayVideoStatus(uint status)
        {
            //Connection problem (server / agent)
            if ((GetConnectStatus(status) == SensorStatusImageEnum.Malfunction) ||
                (GetVideoConnectStatus(status) == SensorStatusImageEnum.Malfunction))
            {
                return SensorStatusImageEnum.Malfunction;
            }

            return SensorStatusImageEnum.Normal;
        }

        public static string GetDeviceName(string deviceType, string deviceManufactorName)
        {
            // The manufacturer match ignores case and matches substrings; for these two, the
            // device type is returned alone. A null manufacturer throws NullReferenceException at
            // ToLower.
            if (deviceManufactorName.ToLower().Contains("pelnonix")
                || deviceManufactorName.ToLower().Contains("axis"))
            {
                return deviceType;
            }
            // Otherwise the text before the first space is put in front of the type. For example,
            // manufacturer "Foo Bar Ltd" with type "X100" gives "Foo X100", and a one-word
            // manufacturer is used whole.
            int result = deviceManufactorName.IndexOf(" ", System.StringComparison.InvariantCulture);
            string firtWord = result != -1 ? deviceManufactorName.Substring(0, result) : deviceManufactorName;

            return string.Format("{0} {1}", firtWord, deviceType);
        }

        public static bool IsEntityNameExists(System.Collections.Generic.IEnumerable<IEntity> entities, string name)
        {
            // The match ignores surrounding whitespace and letter case, so " Lobby " matches
            // "lobby". Any stops at the first match, and a null name throws as soon as one entity
            // is compared.
            return entities.Where(s => s.Name.Trim().ToLower() == name.Trim().ToLower()).Any();
        }

        public static bool IsVapAgent(string deviceType)
        {
            // Compares the whole lowercased type with a fixed string, so a null type or a partial
            // match returns false.
            return deviceType != null && deviceType.ToLower() == "vi-agent proxy";
        }

        public static bool IsPcEncoderAgent(string deviceType)
        {
            return deviceType != null && deviceType.ToLower() == "vi pc encoder";
        }

        /// <summary>
        /// Finds the ancestor object by a requested type
        /// </summary>
        /// <typeparam name="T">The type of requested object</typeparam>
        /// <param name="current">The current visual parent object</param>
        /// <returns>The object by the requested type (if exist)</returns>
        public static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            // Tests current itself before moving up, so an object that is already a T is returned
            // as is. Returns null when the root is passed without a match.
            do
            {
                if (current is T)
                {
                    return (T)current;
                }

                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        public static string ByteToHex(byte number)
        {
            // The X format gives uppercase hex without padding, so 10 becomes "A" and is padded to
            // "0A", while 255 stays "FF".
            string hexNumber = number.ToString("X");
            if (hexNumber.Length == 1)
                return "0" + hexNumber;
            return hexNumber;

        }

        /// <summary>
        /// Gets the feature license type by its guid
        /// </summary>
        /// <param name="guid">The license guid</param>
        /// <returns></returns>
        public static CommonEnums.FeatureLicenseType GetLicenseType(Guid guid)
        {
            // Compares the argument with the current GuidDefinitions values one at a time, and the
            // first match wins. Any Guid not listed, such as the SUP or SAV ones, gives NA.
            if (guid == GuidDefinitions.SensorActivation)
            {
                return CommonEnums.FeatureLicenseType.SensorActivation;
            }
            if (guid == GuidDefinitions.PlaybackIndexing)
            {
                return CommonEnums.FeatureLicenseType.PlaybackIndexing;
            }
            if (guid == GuidDefinitions.RuleRealTime)
            {
                return CommonEnums.FeatureLicenseType.RuleRealTime;
            }
            if (guid == GuidDefinitions.EntRuleRealTime)
            {
                return CommonEnums.FeatureLicenseType.EntRuleRealTime;
            }
            if (guid == GuidDefinitions.PTZRuleRealTime)
            {
                return CommonEnums.FeatureLicenseType.PTZRuleRealTime;
            }
            if (guid == GuidDefinitions.PTZEntRuleRealTime)
            {
                return CommonEnums.FeatureLicenseType.PTZEntRuleRealTime;
            }
            if (guid == GuidDefinitions.BusinessIntelligence)
            {
                return CommonEnums.FeatureLicenseType.BusinessIntelligence;
            }
            if (guid == GuidDefinitions.BUILTIN)
            {
                return CommonEnums.FeatureLicenseType.BUILTIN;
            }
            // Three Guids share one result: ForensicSearch, NMR_Rule and VMR_Rule all map to
            // ForensicSearch.
            if (guid == GuidDefinitions.ForensicSearch || guid == GuidDefinitions.NMR_Rule ||
                guid == GuidDefinitions.VMR_Rule)
            {
                return CommonEnums.FeatureLicenseType.ForensicSearch;
            }
            if (guid == GuidDefinitions.PTZSensorActivation)
            {
                return CommonEnums.FeatureLicenseType.PTZSensorActivation;
            }
            if (guid == GuidDefinitions.SoftwareUpgrade)
            {
                return CommonEnums.FeatureLicenseType.SoftwareUpgrade;
            }
            if (guid == GuidDefinitions.ServerRedundancy)
            {
                return CommonEnums.FeatureLicenseType.ServerRedundancy;
            }
            if (guid == GuidDefinitions.RuleTest)
            {
                return CommonEnums.FeatureLicenseType.RuleTest;
            }
            return CommonEnums.FeatureLicenseType.NA;
        }

        public static bool IsValidEmail(string email)
        {
            try
            {
                // MailAddress throws on null, empty or malformed text, and the catch turns that
                // into false.
                var address = new MailAddress(email);
                return address.Address == email;
            }
            catch
            {
                return false;
            }
        }

        public static bool PlaybackAvailableForExternalId(string externalId)
        {
            // The camera list is cast with as and then indexed by external id. The blank check
            // runs first, so the indexer never receives a blank id.
            var vmsCameras = IoC.Get<IDataService>().TelreTo.VmsCameraList as VmsCameraCollection;
            // Returns true only for a non-blank id whose camera exists and has a nonzero VmsId.
            if (string.IsNullOrWhiteSpace(externalId) || vmsCameras[externalId] == null ||
                vmsCameras[externalId].VmsId == 0)
            {
                return false;
            }
            return true;
        }
    }
}
