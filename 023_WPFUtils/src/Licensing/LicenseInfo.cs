/*
 * Wraps ViGateway licensing calls and the dialogs around them for a WPF client. The two
 * sensor-licence checks follow one path. They fetch the purchased SKU list and require a usable
 * SAVVBI, SAVVSQ or SAVCOR purchase. They then fetch video sensors, keep the non-PTZ ones with BI
 * or metadata recording enabled, and look each one up through GetLicenseForSensor in the report
 * from CreateSKUResourcesReport. Each failed check shows a UserMessage and returns false, while an
 * exception is only logged. ShowNoLicenseDlg leads either to GenerateMachineId or to key
 * activation, and GetLicenseFromRegistry keeps a per-user GUID under the AppKey registry value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using log4net;
using Microsoft.Win32;
using WPFUtils.Properties;
using WSManager;
using WSManager.ViGateway;
using Color = System.Windows.Media.Color;

namespace WPFUtils.Licensing
{
    public class LicenseInfo
    {
        private static ILog s_log = LogManager.GetLogger(typeof(LicenseInfo));
        /// <summary>
        /// SKU identifiers kept as plain strings, unlike the Guid fields further down, so they can
        /// be passed as-is to string-taking calls such as IsAvailableLicense.
        /// </summary>
        public static readonly string SKU_Maps = "3babec82-ed2c-4399-afda-bcab64b6f981";
        public static readonly string SKU_Evtdsp = "7c90aad9-c0b3-4ac2-ad83-ede6fb589ed1";
        public static readonly string SKU_PTZMon = "b1fb255c-0df7-4a88-ada7-259e59374ffd";
        public static readonly string SKU_Extcct = "db41ad2e-cb09-4a33-b5a8-d838af024d78";
        public static System.Guid GetLicenseFromRegistry()
        {
            // The fresh GUID is the fallback result. It is stored only when the key has to be
            // created. It is returned unsaved when the key exists without AppKey or when reading
            // or parsing throws, so in those cases each call yields a different value.
            System.Guid newUniqueID = System.Guid.NewGuid();
            try
            {
                var key = Registry.CurrentUser.OpenSubKey("Software\\PelnoNix\\GarsaRen");
                if (key == null)
                {
                    key = Registry.CurrentUser.CreateSubKey("Software\\PelnoNix\\GarsaRen");
                    key.SetValue("AppKey", newUniqueID.ToString(), RegistryValueKind.String);
                    return newUniqueID;
                }
                if (key.GetValue("AppKey") != null)
                {
                    // A stored value that isn't a valid GUID makes the constructor throw, which
                    // falls into the catch and returns the fresh GUID instead.
                    newUniqueID = new Guid(key.GetValue("AppKey").ToString());
                }
                return newUniqueID;
            }
            catch
            {
                return newUniqueID;
            }
        }

        public static bool IsAvailableLicense(ViGateway gateway, String guid)
        {   
            // Any nonzero count, negative ones included, counts as available; only zero means
            // none.
            var licenceCount = gateway.LicenseCountUnits(guid);
            return licenceCount != 0;
        }

        public static ResourcesUsageReport CreateSKUResourcesReport(ViGateway gateway)
        {
            try
            {
                s_log.Debug("Requesting all SKU resources licenses from WS.");
                // Any exception is logged and turned into null, so callers must test the result;
                // both check methods treat null as a licence load error.
                return gateway.LicenseResourcesUsageSKUGetAll();
            }
            catch (Exception ex)
            {
                s_log.Error("Error while requesting all SKU resources licenses from WS.", ex);
                return null;
            }
        }

        /// <summary>
        /// The three Guid fields below are the SKUs the sensor checks accept: SAVVBI is matched for
        /// BI sensors, SAVVSQ and SAVCOR for metadata-recording sensors, and all three decide
        /// whether a usable purchase exists at all.
        /// </summary>
        public static readonly Guid GarsaRen_Offline = new Guid("{FBB9C34E-7234-4b20-BB2D-D311F6809CF4}");
        public static Guid SAVVBI = new Guid("08961C89-7C7A-4977-A070-F1CCE88288B5");
        public static Guid SAVVSQ = new Guid("9C48AD7C-D435-43ce-AF6C-C2263855A16D");
        public static Guid SAVCOR = new Guid("BB6F83B1-C410-4891-8D86-AF3455C941D6");

        /// <summary>
        /// Same steps as CheckGarsaRenLicense, but every error text ends with the reconnect note,
        /// the load errors included, instead of using the terminate note for the sensor messages.
        /// </summary>
        public static bool CheckGarsaRenEmbeddedLicense(ViGateway gateway)
        {
            try
            {
                UserMessage diag = null;

                s_log.Debug("Requesting all SKU resources licenses from WS.");
                var skus = gateway.LicenseSKUGetAll();
                if (skus == null)
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR,
                                          string.Format("{0}\r\n\r\n{1}", Resource.RES_LOAD_LICENSE_ERROR, Resource.RES_APP_RECCONECT));
                    diag.ShowDialog();
                    return false;
                }

                // A purchase counts when its SKU Guid string equals one of the three ids in
                // Guid.ToString() form (lowercase, no braces) and its count is positive or exactly
                // -1; for example counts 3 and -1 pass, 0 and -2 fail.
                var garsaRenAvailable = skus.skusFiles.Any(file => file.Purchased.Where(usage => usage.sku.Guid == LicenseInfo.SAVVBI.ToString()
                  || usage.sku.Guid == LicenseInfo.SAVVSQ.ToString() || usage.sku.Guid == LicenseInfo.SAVCOR.ToString())
                  .Any(usage => usage.count > 0 || usage.count == -1));
                if (garsaRenAvailable == false)
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR,
                                          string.Format("{0}\r\n\r\n{1}", Resource.RES_GARSAREN_LICENSE_ERROR, Resource.RES_APP_RECCONECT));
                    diag.ShowDialog();
                    return false;
                }

                var appClose = string.Format("{0}\r\n\r\n{1}", Resource.RES_NOT_LICENSE_SENSORS, Resource.RES_APP_RECCONECT);  

                s_log.Debug("Requesting all video sensors from WS.");
                // The same fixed filter arguments are used by both check methods; the returned
                // sensors are then narrowed in memory below.
                var sensors = gateway.VideoSensorGetFiltered(default(uint?), false, default(int?), false, default(DateTime?), false,
                                                           default(GATEWAYENVIRONMENTTYPES?), false, default(bool?), false,
                                                           true, true, false, false, false, false, default(bool?), false,
                                                           default(bool?), false);
                
                if (sensors == null || sensors.Length == 0)
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR, appClose);
                    diag.ShowDialog();
                    return false;
                }

                // Sensors with EnablePtz equal to 1 are skipped even when BI or metadata recording
                // is on. The query is lazy, so Any and the later loop each evaluate it again over
                // the same array.
                var sensorList = sensors.Where(s => s.EnablePtz != 1 && (s.EnableBI || s.MetadataRecordingEnable));
                if (!sensorList.Any())
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR, appClose);
                    diag.ShowDialog();
                    return false;
                }

                s_log.Debug("Requesting all SKU resources licenses from WS.");
                var sensorUsageReport = CreateSKUResourcesReport(gateway);
                if (sensorUsageReport == null)
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR,
                                          string.Format("{0}\r\n\r\n{1}", Resource.RES_LOAD_LICENSE_ERROR, Resource.RES_APP_RECCONECT));
                    diag.ShowDialog();
                    return false;
                }

                // The first sensor holding a matching licence ends the check with true. A sensor
                // with both flags is tried for SAVVSQ, then SAVCOR, then SAVVBI. For example, a
                // metadata-only sensor licensed just for SAVVBI does not pass, because SAVVBI is
                // only checked when EnableBI is set.
                foreach (var sensor in sensorList)
                {
                    if (sensor.MetadataRecordingEnable)
                    {
                        if (LicenseInfo.GetLicenseForSensor(sensorUsageReport, LicenseInfo.SAVVSQ, sensor.Id) ||
                             LicenseInfo.GetLicenseForSensor(sensorUsageReport, LicenseInfo.SAVCOR, sensor.Id))
                            return true;
                    }

                    if (sensor.EnableBI && LicenseInfo.GetLicenseForSensor(sensorUsageReport, LicenseInfo.SAVVBI, sensor.Id))
                        return true;
                }

                diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR, appClose);
                diag.ShowDialog();
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions from the gateway, or from null members in its results, end here
                // without any dialog being shown.
                s_log.Error("Error while requesting all SKU resources licenses from WS.", ex);
                return false;
            }
        }

        public static bool CheckGarsaRenLicense(ViGateway gateway)
        {
            try
            {
                UserMessage diag = null;

                s_log.Debug("Requesting all SKU resources licenses from WS.");
                var skus = gateway.LicenseSKUGetAll();
                if (skus == null)
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR, Resource.RES_LOAD_LICENSE_ERROR);
                    diag.ShowDialog();
                    return false;
                }

                var garsaRenAvailable = skus.skusFiles.Any(file => file.Purchased.Where(usage => usage.sku.Guid == LicenseInfo.SAVVBI.ToString()
                  || usage.sku.Guid == LicenseInfo.SAVVSQ.ToString() || usage.sku.Guid == LicenseInfo.SAVCOR.ToString())
                  .Any(usage => usage.count > 0 || usage.count == -1));
                if (garsaRenAvailable == false)
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR, Resource.RES_GARSAREN_LICENSE_ERROR);
                    diag.ShowDialog();
                    return false;
                }

                // Unlike the embedded variant, only the sensor-related messages get a second line,
                // and that line is the terminate note.
                var appClose = string.Format("{0}\r\n\r\n{1}", Resource.RES_NOT_LICENSE_SENSORS, Resource.RES_APP_TERMINATE);  

                s_log.Debug("Requesting all video sensors from WS.");
                var sensors = gateway.VideoSensorGetFiltered(default(uint?), false, default(int?), false, default(DateTime?), false, 
                                                           default(GATEWAYENVIRONMENTTYPES?), false, default(bool?), false, 
                                                           true, true, false, false, false, false, default(bool?), false, 
                                                           default(bool?), false);
                
                if(sensors == null || sensors.Length == 0)
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR, appClose);
                    diag.ShowDialog();
                    return false;
                }

                var sensorList = sensors.Where(s => s.EnablePtz != 1 && (s.EnableBI || s.MetadataRecordingEnable));
                if(!sensorList.Any())
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR, appClose);
                    diag.ShowDialog();
                    return false;
                }

                s_log.Debug("Requesting all SKU resources licenses from WS.");
                var sensorUsageReport = CreateSKUResourcesReport(gateway);
                if (sensorUsageReport == null)
                {
                    diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR, Resource.RES_LOAD_LICENSE_ERROR);
                    diag.ShowDialog();
                    return false;
                }

                foreach (var sensor in sensorList)
                {
                    if (sensor.MetadataRecordingEnable)
                    {
                        if (LicenseInfo.GetLicenseForSensor(sensorUsageReport, LicenseInfo.SAVVSQ, sensor.Id) ||
                             LicenseInfo.GetLicenseForSensor(sensorUsageReport, LicenseInfo.SAVCOR, sensor.Id))
                            return true;
                    }

                    if (sensor.EnableBI && LicenseInfo.GetLicenseForSensor(sensorUsageReport, LicenseInfo.SAVVBI, sensor.Id))
                        return true;
                }

                diag = new UserMessage(ImageType.IMAGE_INFORMATION, Resource.CAPTION_LICENSE_ERROR, appClose);
                diag.ShowDialog();
                return false;
            }
            catch (Exception ex)
            {
                s_log.Error("Error while requesting all SKU resources licenses from WS.", ex);
                return false;
            }
        }

        /// <summary>
        /// Looks only at report entries for this sensor id whose hasSensorSKU is set. Returns true
        /// when any of their resource lists holds an entry whose SKU Guid string equals licenseGuid
        /// in ToString form. A null report, no matching entries or any exception gives false.
        /// </summary>
        public static bool GetLicenseForSensor(ResourcesUsageReport report, System.Guid licenseGuid, uint sensorId)
        {
            try
            {
                if (report == null)
                    return false;

                var licenses = report.sensors.Where(sen => sen.sensor.id == sensorId && sen.hasSensorSKU)
                    .Select(s => s.resources);

                if (!licenses.Any())
                    return false;
                return licenses.Select(ruleResourceUsagese => ruleResourceUsagese
                    .Where(sku => sku.sku.Guid == licenseGuid.ToString())).Any(license => license.Any());
            }
            catch (Exception e)
            {
                s_log.Error("Error while requesting bi license", e);
                return false;
            }
        }

        /// <summary>
        /// ruleGuids needs at least one element, because the first is queried alone to test the
        /// sensor, and a false out flag there yields SensorError. Every guid, the first one
        /// included, is then queried again, and those whose call returns false are collected into
        /// errorGuids with RuleError. errorGuids stays null both on success and on SensorError.
        /// </summary>
        public static bool CheckLicenseValidity(ViGateway gateway, int sensorId, System.Guid[] ruleGuids, out System.Guid[] errorGuids, out LicenseValidityStatus queryRes)
        {
            errorGuids = null;
            queryRes = LicenseValidityStatus.Valid;
            bool isAvailable = true;

            gateway.LicenseRuleIsAvailable(sensorId, ruleGuids[0].ToString(), out isAvailable);
            if (!isAvailable)
            {
                queryRes = LicenseValidityStatus.SensorError;
                return false;
            }

            List<System.Guid> errors = new List<Guid>();
            foreach (var ruleGuid in ruleGuids)
            {
                // Here the call's return value decides, not the out flag, which is overwritten on
                // each pass and read nowhere after the first check.
                if (!gateway.LicenseRuleIsAvailable(sensorId, ruleGuid.ToString(), out isAvailable))
                    errors.Add(ruleGuid);
            }

            if (errors.Count > 0)
            {
                errorGuids = errors.ToArray();
                queryRes = LicenseValidityStatus.RuleError;
                return false;
            }
            
            return true;

        }

        public static void GenerateMachineId(ViGateway vig, string host)
        {
            string InstallationCodes = string.Empty;
            // Each code becomes one "code : value" line ending in CRLF; codes A=1 and B=2 give "A
            // : 1\r\nB : 2\r\n", shown together with the host in the save window.
            InstalltionCode[] vigCodes = vig.LicenseGetInstallationCodes();
            foreach (var item in vigCodes)
            {
                InstallationCodes += String.Format("{0} : {1}\r\n", item.code, item.value);
            }

            var saveMachineIdDlg = new SaveMachineIdWin(InstallationCodes, host);
            saveMachineIdDlg.Background = new SolidColorBrush(GetControlColor());
            saveMachineIdDlg.ShowDialog();
        }
        /// <summary>
        /// Builds a WPF colour from the System.Drawing named colour Control by copying each ARGB
        /// byte, so these windows take the current system control background.
        /// </summary>
        private static Color GetControlColor()
        {
            Color Color = new Color();
            System.Drawing.Color dialogBackColor = System.Drawing.Color.FromName("Control");
            Color.A = dialogBackColor.A;
            Color.R = dialogBackColor.R;
            Color.G = dialogBackColor.G;
            Color.B = dialogBackColor.B;
            return Color;
        }

        public static NoLicenseMessageStatus ShowNoLicenseDlg(WSManager.ViGatewayWrapper WSWrapper_, ImageSource icon)
        {
            UserMessageOptionsClassic diag = new UserMessageOptionsClassic(Resource.RES_LIC_ERROR, Resource.RES_NO_LIC_FILE,
            Resource.RES_SELECTION_TITLE, Resource.RES_GEN_MAC_ID, Resource.RES_LICENSE_FILE,
            string.Empty, Resource.RES_LICENSE_NOTE, icon);

            diag.Background = new SolidColorBrush(GetControlColor());
            // A null dialog result is treated as accepted, so only an explicit false returns
            // Cancel.
            bool res = diag.ShowDialog() ?? true;
            if (!res)
            {
                return NoLicenseMessageStatus.Cancel;
            }

            // Option 1 generates installation codes; any other option value opens the key
            // activation window.
            if (diag.Option == 1)
            {
                //gen mac id
                string host = WSWrapper_.Host;
                LicenseInfo.GenerateMachineId(WSWrapper_.WSViGateway, host);
                return NoLicenseMessageStatus.MachineIdGenerate;
            }
            else
            {

                ActivateLicenseKey actLicenseWin = new ActivateLicenseKey(WSWrapper_);
                actLicenseWin.Background = new SolidColorBrush(CommonUtils.GetControlColor());
                actLicenseWin.ShowDialog();
                // The result comes from the activation window's own flag, not from its dialog
                // return value.
                bool resLoad = actLicenseWin.ActivateKeyResult;
                if (resLoad)
                {
                    return NoLicenseMessageStatus.LicenseLoad;
                }
                else
                {

                    return NoLicenseMessageStatus.Error;
                }
            }
        }

        /// <summary>
        /// Validation and activation are left entirely to ActivationLicenseManager, and a new one
        /// is made on each call.
        /// </summary>
        public static LicenseErrorStatusResponse CheckLicense(ViGatewayWrapper wsWrapper)
        {
            var activationManager = new ActivationLicenseManager(wsWrapper);
            return activationManager.ValidateAndActivateLicense();
        }

        /// <summary>
        /// A single gateway call covers all the given sensors, and its answer is returned
        /// unchanged.
        /// </summary>
        public static bool CheckAvailableRuleLicense(ViGateway gateway, int[] sensorIds, string ruleGuid)
        {
            return gateway.LicenseRuleIsAvailableForSensors(sensorIds, ruleGuid);
        }
    }
}
