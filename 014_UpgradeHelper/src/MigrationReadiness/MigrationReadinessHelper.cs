/*
 * Gathers facts for a migration readiness check: which LBS version is installed locally or answers
 * remotely, whether the product was installed before, license state and machine code, and sensor,
 * rule and digital-output data. LicenseServiceWrapper is the only caller of the native license
 * library, and MigrationReadinessHelper turns its integer error codes into resource text through
 * GetLicenseErrorDescription. Local and installed versions are mapped to TelreToVersion by
 * matching major and minor thresholds. GetAllSensors and GetDigitalOutputCount log failures and
 * return null or -1 instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using CommonInstallUtils;
using UpgradeHelper.UpgradeSteps;
using MiraTia.Data.Contracts.Common_Data;

namespace UpgradeHelper.MigrationReadiness
{
    /// <summary>
    /// Thin P/Invoke layer over the native license library. Error codes and outputs are passed by
    /// reference so the native side can write them back.
    /// </summary>
    internal class LicenseServiceWrapper
    {
        const string LICENSESERVICE_DLL = "LicenseServices.dll";
        const string DUMMY_LICENSE_FILE = "dummy.lic";

        /// <summary>
        /// A byte buffer and its length go in together. GetMachineCode reads the length back as the
        /// number of bytes to decode.
        /// </summary>
        [DllImport(LICENSESERVICE_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void ValidateLicense(string licenseFilePath, int forceOpen, ref int error, byte[] installationCodesS, ref int installationCodesLength);

        /// <summary>
        /// Reports hasSUP as an integer, and SavviLicenseValid treats only 1 as true.
        /// </summary>
        [DllImport(LICENSESERVICE_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void ValidateLicenseSUP(string licenseFilePath, int forceOpen, ref int error, ref int hasSUP);

        /// <summary>
        /// Validates against the constant dummy file name with a 1024-byte buffer. On error code 0,
        /// the first size bytes are decoded with Encoding.Default and NUL characters are stripped,
        /// so a padded buffer yields only the text. Any other code returns null, with errorCode
        /// set.
        /// </summary>
        public static string GetMachineCode(out int errorCode)
        {
            byte[] data = new byte[1024];
            int size = data.Length;
            errorCode = 0;
            ValidateLicense(DUMMY_LICENSE_FILE, 0, ref errorCode, data, ref size);
            if (errorCode == 0)
            {
                string code = Encoding.Default.GetString(data, 0, size);
                if (code != null)
                {
                    code = code.Replace("\0", string.Empty);
                }
                return code;
            }
            return null;

        }

        /// <summary>
        /// A missing file returns false before the library is called, leaving errorCode 0 and
        /// hasSup false. With isChoppy, plain validation runs with no output buffer, and success
        /// means error code 0. Otherwise hasSUP must also be 1, so a valid license without it still
        /// returns false.
        /// </summary>
        public static bool SavviLicenseValid(string licenseFilePath, bool isChoppy, out int errorCode, out bool hasSup)
        {
            hasSup = false;
            errorCode = 0;
            if (!File.Exists(licenseFilePath))
                return false;
            if (isChoppy)
            {
                int size = 0;
                ValidateLicense(licenseFilePath, 0, ref errorCode, null, ref size);
                return (errorCode == 0);
            }
            else
            {
                int tempHasSup = 0;
                ValidateLicenseSUP(licenseFilePath, 0, ref errorCode, ref tempHasSup);
                hasSup = (tempHasSup == 1);
                return (errorCode == 0 && hasSup);
            }
        }
    }

    public class MigrationReadinessHelper
    {
        /// <summary>
        /// Finds the LBS executable through its service name, then classifies its file version. Not
        /// finding it logs and returns Unknown with lbsOnCurrentMachine false. An exception also
        /// gives Unknown, but lbsOnCurrentMachine stays true if the exception came after the path
        /// was found. Below major 5, Choppy needs major of at least 4 and minor of at least 2, so
        /// 4.3 gives Choppy while 4.1 and 3.9 give BeforeChoppy.
        /// </summary>
        public static TelreToVersion CheckLbsServiceExists(IEnumerable<StreamWriter> writers, out bool lbsOnCurrentMachine, ref FileVersionInfo lbsVersion)
        {
            lbsOnCurrentMachine = false;
            InstallHelperUtils.WriteLine(writers, "Searching LBS Service on current machine");
            string lbsPath;
            try
            {
                if (InstallHelperUtils.GetDirectoryFromServiceName(writers, InstallHelperUtils.LBS_SERVICE_NAME, out lbsPath) == null)
                {
                    InstallHelperUtils.WriteLine(writers, "LBS Service not found on current machine");
                    return TelreToVersion.Unknown;
                }
                lbsOnCurrentMachine = true;
                lbsVersion = FileVersionInfo.GetVersionInfo(lbsPath);
                InstallHelperUtils.WriteLine(writers, string.Format("Found LBS Service on current machine. LBS Version: {0}.{1}.{2}.{3}", lbsVersion.FileMajorPart, lbsVersion.FileMinorPart, lbsVersion.FileBuildPart, lbsVersion.FilePrivatePart));
                // Major 5 or higher is tested by minor number from newest to oldest, so each
                // branch needs every newer branch before it. For example, 5.3 gives Gulliver and
                // 5.7 gives Next. Major 6 or higher gives Next whatever the minor number.
                if (lbsVersion.FileMajorPart >= DRAGON_VERSION)
                {
                    if (lbsVersion.FileMajorPart > DRAGON_VERSION || lbsVersion.FileMinorPart > IRON_MINOR_VERSION)
                    {
                        return TelreToVersion.Next;
                    }
                    if (lbsVersion.FileMinorPart == IRON_MINOR_VERSION)
                    {
                        return TelreToVersion.Iron;
                    }
                    if (lbsVersion.FileMinorPart >= HIMALAYA_MINOR_VERSION)
                    {
                        return TelreToVersion.Himalaya;
                    }
                    if (lbsVersion.FileMinorPart >= GULIVER_MINOR_VERSION)
                    {
                        return TelreToVersion.Gulliver;
                    }
                    if (lbsVersion.FileMinorPart >= FALCON_MINOR_VERSION)
                    {
                        return TelreToVersion.Falcon;
                    }
                    if (lbsVersion.FileMinorPart >= EAGLE_MINOR_VERSION)
                    {
                        return TelreToVersion.Eagle;
                    }
                    if (lbsVersion.FileMinorPart >= DRAGON_MINOR_VERSION)
                    {
                        return TelreToVersion.Dragon;
                    }
                }
                if (lbsVersion.FileMajorPart >= CHOPPY_MAJOR_VERSION && lbsVersion.FileMinorPart >= CHOPPY_MINOR_VERSION)
                {
                    return TelreToVersion.Choppy;
                }
                return TelreToVersion.BeforeChoppy;
            }
            catch
            {
                InstallHelperUtils.WriteLine(writers, "LBS Service not found on current machine");
            }
            return TelreToVersion.Unknown;
        }

        /// <summary>
        /// Thresholds used by CheckLbsServiceExists. GetTelretoVersion repeats the same numbers as
        /// literals, so a change here must be made there too.
        /// </summary>
        private static int IRON_MINOR_VERSION = 5;
        private static int HIMALAYA_MINOR_VERSION = 4;
        private static int GULIVER_MINOR_VERSION = 3;
        private static int FALCON_MINOR_VERSION = 2;
        private static int EAGLE_MINOR_VERSION = 1;
        private static int DRAGON_MINOR_VERSION = 0;
        private static int DRAGON_VERSION = 5;
        private static int CHOPPY_MAJOR_VERSION = 4;
        private static int CHOPPY_MINOR_VERSION = 2;

        /// <summary>
        /// Downloads the remote LBS WSDL over HTTP from the given address and port. It looks for a
        /// child of an XML Schema element whose first attribute is name="UserProperties". A match
        /// gives Dragon, which covers every later version, and no match gives Choppy. Any
        /// connection or parse failure is logged and gives Unknown.
        /// </summary>
        public static TelreToVersion CheckIfRemoteLbsIsDragon(StreamWriter sw, string address, string port)
        {
            string path = String.Format("http://{0}:{1}/?ViGateway.wsdl", address, port);
            try
            {
                InstallHelperUtils.WriteLine(sw, String.Format("Retreiving LBS WSDL from {0}", path));
                WebRequest wr = WebRequest.Create(new Uri(path));

                // DTDs are refused and no resolver is set, so parsing cannot pull in external
                // entities or documents.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                XDocument doc = XDocument.Load(XmlReader.Create(((HttpWebResponse)wr.GetResponse()).GetResponseStream(), settings));
                XNamespace xs = "http://www.w3.org/2001/XMLSchema";
                if (doc == null)
                    return TelreToVersion.Unknown;
                IEnumerable<XElement> schema = doc.Descendants(xs + "schema");
                if (schema == null)
                    return TelreToVersion.Unknown;

                IEnumerable<XElement> schemaChilds = schema.Elements();
                if (schemaChilds == null)
                    return TelreToVersion.Unknown;
                InstallHelperUtils.WriteLine(sw, String.Format("Successfuly retreived LBS WSDL from {0}", path));
                // Only the first attribute is tested, so name="UserProperties" placed after
                // another attribute does not match.
                IEnumerable<XElement> dragon = schemaChilds.Where((t => t.Attributes().Count() > 0 && t.FirstAttribute.Name == "name" && t.FirstAttribute.Value == "UserProperties"));
                if (dragon != null && dragon.Any())
                {
                    InstallHelperUtils.WriteLine(sw, "Found Dragon or above LBS");
                    return TelreToVersion.Dragon;
                }
                InstallHelperUtils.WriteLine(sw, "Found 4.2 LBS");
                return TelreToVersion.Choppy;
            }
            catch (Exception e)
            {
                InstallHelperUtils.WriteLine(sw, String.Format("Failed retreiving LBS WSDL from {0}", path), e);
            }
            return TelreToVersion.Unknown;
        }

        public static List<RuleData> GetCsvRuleData(StreamWriter sw, string pluginFolderPath, string instance, string user, string password, string dbName, bool preformConversion, bool withDepricated)
        {
            bool integrityIssue;
            // Takes the converted rules grouped by sensor type and flattens them into one list of
            // copies, in dictionary enumeration order. The integrity flag is not passed on.
            var rules = RuleConverter.GetSensorsConvertedRules(sw, pluginFolderPath, instance, user, password, dbName, preformConversion, withDepricated, true, null, null, out integrityIssue);
            List<RuleData> ret = new List<RuleData>();
            foreach (SensorIdType type in rules.Keys)
            {
                foreach (RuleData rule in rules[type])
                {
                    RuleData copy = new RuleData(rule);
                    ret.Add(copy);
                }
            }

            return ret;
        }

        /// <summary>
        /// True only when none of the three product keys reports an older install. Because
        /// &amp;&amp; stops at the first true check, installedVersion comes from the first key
        /// found installed, or from the third check if none is found. For example, a 4.2 found
        /// under CHOPPY_PRODUCT_KEY skips the third check and gives Choppy.
        /// </summary>
        public static bool IsCleanInstall(IEnumerable<StreamWriter> writers, out TelreToVersion installedVersion)
        {
            installedVersion = TelreToVersion.Unknown;
            Version dragonVersion;
            var ret = !InstallHelperUtils.IsOlderVersionOfProductInstalled(writers, InstallHelperUtils.ATS_PRODUCT_KEY, out dragonVersion) &&
                      !InstallHelperUtils.IsOlderVersionOfProductInstalled(writers, InstallHelperUtils.CHOPPY_PRODUCT_KEY, out dragonVersion) &&
                      !InstallHelperUtils.IsOlderVersionOfProductInstalled(writers, InstallHelperUtils.DRAGON_AND_ABOVE_PRODUCT_KEY, out dragonVersion);
            installedVersion = GetTelretoVersion(dragonVersion);
            return ret;
        }

        /// <summary>
        /// Major above 5 gives Next. Major 5 splits by minor: 6 and up Next, 5 Iron, 4 Himalaya, 3
        /// Gulliver, 2 Falcon, 1 Eagle, 0 Dragon. Major 4 gives Choppy from minor 2 and
        /// BeforeChoppy below that. Unlike CheckLbsServiceExists, a major below 4, or null, gives
        /// Unknown.
        /// </summary>
        public static TelreToVersion GetTelretoVersion(Version ver)
        {
            if (ver == null)
            {
                return TelreToVersion.Unknown;
            }
            else if (ver.Major > 5)
            {
                return TelreToVersion.Next;
            }
            else if (ver.Major == 5)
            {
                if (ver.Minor > 5)
                {
                    return TelreToVersion.Next;
                }
                if (ver.Minor == 5)
                {
                    return TelreToVersion.Iron;
                }
                if (ver.Minor >= 4)
                {
                    return TelreToVersion.Himalaya;
                }
                if (ver.Minor >= 3)
                {
                    return TelreToVersion.Gulliver;
                }
                if (ver.Minor >= 2)
                {
                    return TelreToVersion.Falcon;
                }
                if (ver.Minor >= 1)
                {
                    return TelreToVersion.Eagle;
                }
                return TelreToVersion.Dragon;

            }
            else if (ver.Major >= 4)
            {
                if (ver.Minor >= 2)
                {
                    return TelreToVersion.Choppy;
                }
                return TelreToVersion.BeforeChoppy;
            }
            return TelreToVersion.Unknown;
        }

        /// <summary>
        /// Appends LoadBalancingServer.conf to the LBS service directory and returns the
        /// WebServicePort entry as read by the hex-value helper.
        /// </summary>
        public static string GetLbsServicePort(StreamWriter log)
        {
            InstallHelperUtils.WriteLine(log, "Retreiving LBS port from config file");
            FileInfo lbsConfiguration = new FileInfo(InstallHelperUtils.GetDirectoryFromServiceName(log, InstallHelperUtils.LBS_SERVICE_NAME) + "\\LoadBalancingServer.conf");
            return InstallHelperUtils.GetHexValueFromConfigFile(log, lbsConfiguration.FullName, "WebServicePort");
        }

        /// <summary>
        /// Gives a display name for four known rule GUIDs. Any other GUID gives an empty string.
        /// </summary>
        public static string GetRuleName(Guid ruleGuid)
        {
            if (ruleGuid == RuleConverter.WaterVessel_Rule)
                return "Water vessel";
            if (ruleGuid == RuleConverter.ViTrack_3DMasking)
                return "ViTrack 3DMasking";
            if (ruleGuid == RuleConverter.Traffic_Obstcle_Rule)
                return "Traffic obstcle";
            if (ruleGuid == RuleConverter.ViTrack_Rule)
                return "ViTrack Rule";
            return string.Empty;
        }

        /// <summary>
        /// The result is true only for error code 0. error is always filled, with the no-error text
        /// on success, and code is null when the native call fails.
        /// </summary>
        public static bool GetMachineCode(out string code, out string error)
        {
            error = string.Empty;
            code = string.Empty;
            int errorCode;
            var machineId = LicenseServiceWrapper.GetMachineCode(out errorCode);

            error = GetLicenseErrorDescription(errorCode);
            code = machineId;
            return errorCode == 0;
        }

        /// <summary>
        /// Returns the wrapper's boolean and adds the text for its error code. The result can be
        /// false with the no-error text, for example when hasSup is false.
        /// </summary>
        public static bool SavviLicenseValid(string licenseFilePath, bool isChoppy, out string error, out int errorCode, out bool hasSup)
        {
            error = string.Empty;
            var ret = LicenseServiceWrapper.SavviLicenseValid(licenseFilePath, isChoppy, out errorCode, out hasSup);
            error = GetLicenseErrorDescription(errorCode);
            return ret;
        }

        /// <summary>
        /// Casts the native integer to LicenseStatus. Both expiry codes share one text, and any
        /// unlisted value falls to the no-valid-license text.
        /// </summary>
        public static string GetLicenseErrorDescription(int error)
        {
            switch ((CommonEnums.LicenseStatus)error)
            {
                case CommonEnums.LicenseStatus.E_OK:
                    return Resource.Res_NoError;
                case CommonEnums.LicenseStatus.E_EXPIRED:
                case CommonEnums.LicenseStatus.E_GLOBAL_EXPIRED:
                    return Resource.Res_LicenseExpired;
                case CommonEnums.LicenseStatus.E_CORRUPTED:
                    return Resource.Res_LicenseFileError;
                case CommonEnums.LicenseStatus.E_IN_USE:
                    return Resource.Res_CheckLicPermissions;
                case CommonEnums.LicenseStatus.E_CLOCK_TAMPERED:
                    return Resource.Res_LicErrorTimeChanged;
                default:
                    return Resource.Res_NoValidLic;
            }
        }

        /// <summary>
        /// Fills one SensorData per row through RuleConverter.FillSensorData. Returns null when the
        /// query throws or FillTable returns null, and an empty list when there are no rows.
        /// </summary>
        public static IEnumerable<SensorData> GetAllSensors(StreamWriter sw, string instance, string user, string password, string dbName)
        {
            InstallHelperUtils.WriteLine(sw, "Retrieving all sensors data");
            // Each left join matches one sensor kind: type 1 rows without PTZ, type 1 rows with
            // VIS_EnablePTZ = 1, type 4 presets through their PTZ camera, and active type 2
            // digital sensors. WHERE keeps rows where at least one matched. Inner joins drop rows
            // with no site or outpost.
            string query = " SELECT Distinct " +
                           " TreeChain_TRE.SensorId_TRE As SensorId, " +
                           " TreeChain_TRE.SensorType_TRE As SensorType, " +
                           " case " +
                                " when VideoSensor.VIS_Name Is Not Null Then VideoSensor.VIS_Name " +
                                " when PTZ.VIS_Name  Is Not Null Then PTZ.VIS_Name " +
                                " when PresetPTZ.VIS_Name  Is Not Null Then PresetPTZ.VIS_Name " +
                                " when DigitalSensor_DIS.DIS_Name Is  Not Null Then DigitalSensor_DIS.DIS_Name " +
                           " END as VIS_NAME, " +
                           " Site_SIT.SIT_Id, " +
                           " Site_SIT.SIT_Name, " +
                           " PTZPresets_PPS.PPS_Name, " +
                           " Case " +
                                " WHEN PTZ.VIS_Name is not null then PTZ.VIS_Name " +
                                " WHEN PresetPTZ.VIS_Name is not null then PresetPTZ.VIS_Name " +
                           " END as PTZ_NAME, " +
                           " DigitalSensor_DIS.DIS_Name, " +
                           " DigitalSensor_DIS.DIS_IsActive, " +
                           " VOP_Id, " +
                           " VOP_DeviceName, " +
                           " VOP_DeviceManufacturerName, " +
                           " VOP_DeviceFirmware, " +
                           " VOP_AgentVersion, " +
                           " VOP_IsVAP, " +
                           " VOP_Host, " +
                           " VideoSensor.VIS_IsActive as VideoSensorIsActive, " +
                           " PTZ.VIS_IsActive as PTZIsActive " +
                           " FROM TreeChain_TRE " +
                           " INNER JOIN Site_SIT ON Site_SIT.SIT_Id = TreeChain_TRE.SiteId_TRE " +
                           " INNER JOIN VideoOutpost_VOP ON "+ 
                           " VideoOutpost_VOP.VOP_Id = TreeChain_TRE.VideoOutpost_TRE " +
                           " LEFT JOIN VideoSensor_VIS VideoSensor on TreeChain_TRE.SensorId_TRE = VideoSensor.VIS_Id and TreeChain_TRE.SensorType_TRE = 1 AND VideoSensor.VIS_EnablePTZ = 0 " +
                           " LEFT JOIN PTZPresets_PPS ON TreeChain_TRE.SensorId_TRE = PTZPresets_PPS.PPS_PresetId and TreeChain_TRE.SensorType_TRE = 4 " +
                           " LEFT JOIN VideoSensor_VIS PresetPTZ on PTZPresets_PPS.PPS_VideoSensorId = PresetPTZ.VIS_Id AND PresetPTZ.VIS_EnablePTZ = 1 " +
                           " LEFT JOIN VideoSensor_VIS PTZ on PTZ.VIS_Id = TreeChain_TRE.SensorId_TRE AND PTZ.VIS_EnablePTZ = 1 and TreeChain_TRE.SensorType_TRE = 1 " +
                           " LEFT JOIN DigitalSensor_DIS on TreeChain_TRE.SensorId_TRE = DigitalSensor_DIS.DIS_Id AND TreeChain_TRE.SensorType_TRE = 2 AND DigitalSensor_DIS.DIS_IsActive = 1 " +
                           " Where VideoSensor.VIS_ID is not null OR PTZ.VIS_ID is not null or DigitalSensor_DIS.DIS_ID is not null OR PresetPTZ.VIS_ID IS NOT NULL";

            try
            {
                var data = InstallHelperDBUtils.FillTable(sw, query, instance, user, password, dbName);
                var retSensors = new List<SensorData>();

                if (data != null)
                {
                    foreach (DataRow row in data.Rows)
                    {
                        SensorData sensor = new SensorData();
                        RuleConverter.FillSensorData(row, sensor, null);
                        retSensors.Add(sensor);
                    }
                    InstallHelperUtils.WriteLine(sw, string.Format("Found {0} sensors", retSensors.Count));
                    return retSensors;
                }
            }
            catch (Exception e)
            {
                InstallHelperUtils.WriteLine(sw, "Failed retrieving all sensors data");
                InstallHelperUtils.WriteLine(sw, e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Counts joined rows, so an action of type 2 referenced by two rule events counts twice.
        /// Returns -1 when the query throws or the scalar is null or not an integer.
        /// </summary>
        public static int GetDigitalOutputCount(StreamWriter sw, string instance, string user, string password, string dbName)
        {
            InstallHelperUtils.WriteLine(sw, "Retrieving digital output count");
            string query = " SELECT count(EVA_Id) " +
                           " FROM EventAction_EVA " +
                           " Join RuleEvent_REV on EventAction_EVA.EVA_Id = RuleEvent_REV.REV_EventActionId " +
                           " WHERE EVA_actiontype = 2";

            try
            {
                using (SqlConnection connection = new SqlConnection(InstallHelperDBUtils.CreateConnectionStringSqlConnection(instance, user, password, dbName)))
                {
                    connection.Open();

                    using (SqlCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = query;
                        cmd.CommandType = CommandType.Text;
                        object scalar = cmd.ExecuteScalar();
                        int retVal;
                        if (scalar != null && Int32.TryParse(scalar.ToString(), out retVal))
                        {
                            return retVal;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                InstallHelperUtils.WriteLine(sw, "Failed retrieving digital output count");
                InstallHelperUtils.WriteLine(sw, e.ToString());
            }
            return -1;
        }
    }
}
