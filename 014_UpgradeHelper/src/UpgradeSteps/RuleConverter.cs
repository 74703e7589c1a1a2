/*
 * Reads sensor rules from the database during an upgrade, converts each rule's stored XML into
 * four new-format documents (spatial, filter, tolerance and statistics), and writes the results
 * back. GetSensorsConvertedRules loads embedded rule templates, initializes the native converter
 * once per process and collects sensor ids. For each sensor it runs SelectRulesQuery and turns
 * every row into a RuleData through GetRuleData, which calls the native converter and then clamps
 * filter values to the template ranges. UpdateSensorRules takes that dictionary and writes it in
 * one transaction per sensor, then runs a final transaction that deletes obsolete rules, events
 * and extra schedule links. The static _ruleConvertorInitialized flag is shared by every call, and
 * conversion runs only after it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data.Common;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Text.RegularExpressions;
using CommonInstallUtils;
using MiraTia.Data.Contracts.Common_Data;
using System.Security.Cryptography;

namespace UpgradeHelper.UpgradeSteps
{
    /// <summary>
    /// All members are static. The intended order is GetSensorsConvertedRules first, then
    /// UpdateSensorRules with the dictionary it returned. InsertRule, FillSensorData and
    /// AddParametersToRuleInsertUpdateCommand are public as well and can be called on their own.
    /// </summary>
    public class RuleConverter
    {
        /// <summary>
        /// Both native imports below load this library by name, and the log messages quote the same
        /// constant, so a rename only needs to happen here.
        /// </summary>
        private const string RULECONVERTOR_DLL = "RuleConvertor.dll";

        /// <summary>
        /// Must return true before RuleConvertor_ConvertRuleToNewRule is used.
        /// GetSensorsConvertedRules stores the result in _ruleConvertorInitialized and calls this
        /// at most once per process after a success. The plugins path comes from the caller
        /// unchanged.
        /// </summary>
        [DllImport(RULECONVERTOR_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RuleConvertor_Init(string pluginsPath);

        /// <summary>
        /// The caller allocates four output buffers. Each one is paired with a length passed by
        /// ref. ConvertRule sets every length to its buffer's capacity before the call and
        /// afterwards decodes exactly that many bytes, so the native side must write the used byte
        /// count back. The detector type is a RuleTypeEnum value cast to int. The returned long is
        /// not examined by ConvertRule.
        /// </summary>
        [DllImport(RULECONVERTOR_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern long RuleConvertor_ConvertRuleToNewRule(
            Int32 detectorType, 
            string ruleXml,
            Int32 ruleXmlLength,
            [Out] byte[] spatialDataBuff, 
            ref Int32 spatialDataLength,
            [Out] byte[] filtersBuff,
            ref Int32 filtersLength,
            [Out] byte[] toleranceBuff,
            ref Int32 toleranceLength,
            [Out] byte[] statisticsBuff,
            ref Int32 statisticsLength);

        /// <summary>
        /// The values are fixed explicitly because they cross the native boundary as plain
        /// integers. ConvertDetectorGuidToDetectorType only ever produces Motion, NonMotion,
        /// AssetProtection, Track, VirtualTour and Vqm.
        /// </summary>
        private enum RuleTypeEnum
        {
            DetectorTypeMotion = 0,
            DetectorTypeNonMotion = 1,
            DetectorTypeVMD1 = 2,
            DetectorTypeFlow = 3,
            DetectorTypeFace = 4,
            DetectorTypeLPR = 5,
            DetectorTypeASL = 6,
            DetectorTypeNone = 7,
            DetectorTypeVqm = 8,
            DetectorTypeMasker = 9,
            DetectorTypeAssetProtection = 10,
            DetectorTypeColor = 11,
            DetectorTypeSpeed = 12,
            DetectorTypeVirtualTour = 13,
            DetectorTypeTrack = 14,
        };

        #region Rule types
        /// <summary>
        /// The fields named ...RuleType that this class uses are compared with a row's
        /// SRL_AlgorithmId. Most other identifiers here are compared with SRL_RuleGUID.
        /// </summary>
        private static Guid VQMRuleType = new Guid("FE4C16CA-A1BD-4382-8122-ECE3C23C8852");
        /// <summary>
        /// GetAlgorithemId replaces this algorithm id with VQMRuleType. Both ids map to
        /// DetectorTypeVqm, for which GetRuleData keeps only the filter output.
        /// </summary>
        private static Guid VQMPTZRuleType = new Guid("F0B16AB4-3302-473E-82E7-D7862DC55698");
        /// <summary>
        /// A rule with this id is stored with VQMRuleGuid through GetRuleGuid, and GetRuleData
        /// renames it to "VQM".
        /// </summary>
        private static Guid VQMPTZRuleGuid = new Guid("2944A093-F783-4843-87F7-DCD8724D53C4");
        /// <summary>
        /// InsertRule gives rules with this id a default event action whose last value is 0 instead
        /// of 7.
        /// </summary>
        private static Guid VQMRuleGuid = new Guid("08E9C13B-89C2-4DBE-BD63-DB7352057737");
        /// <summary>
        /// This is the id that GetAlgorithemId substitutes for VMDPTZRuleType.
        /// </summary>
        private static Guid VMDRuleType = new Guid("7CC6AF87-B4A8-442c-BA7C-D8BB5A91A32F");
        private static Guid VMDPTZRuleType = new Guid("96015746-D4B6-40f5-9213-4320788FBDAF");
        /// <summary>
        /// ConvertDetectorGuidToDetectorType maps this algorithm to DetectorTypeAssetProtection
        /// when the rule id is NMD_AssetsProtection, and to DetectorTypeNonMotion for any other
        /// rule.
        /// </summary>
        private static Guid NMDRuleType = new Guid("8166CE3F-CCEC-4a12-97A9-31014DEF4994");
         /// <summary>
         /// This is one of the six rule ids that GetRuleData marks deprecated and that
         /// DeleteObsoleteRules removes.
         /// </summary>
         private static Guid DigitalInput_Rule = new Guid("E3085E20-8B0A-49e6-813C-8F644719DD48");
        /// <summary>
        /// Only rules with this id get presetIdMapping applied to their XML. InsertRule adds no
        /// default event action for them.
        /// </summary>
        private static Guid VirtualTourRule = new Guid("69FB28E0-6E6C-4E35-B1B4-33C15E0C249A");
        private static Guid VITrackRuleType = new Guid("62C96BB7-0E06-4af9-AD72-ACFA23527365");
        private static Guid VirtualTourRuleType = new Guid("59DDEB37-B4A6-4206-8DD0-38867D6B08FA");
        private static Guid AssetProtectionRuleType = new Guid("E49D0325-3C0C-4c9e-8159-1A42AA2BD46C");
        private static Guid CrowdDetectionRuleType = new Guid("B6EF6912-93D5-417a-8DCF-BAB5A8333B14");
        public static Guid ObjectCounterRuleType = new Guid("1248D423-5800-4b8b-AC9D-96E2DDFAF733");
        private static Guid BehaviorDetectionRuleType = new Guid("AB3817BB-B51F-450c-AECF-A71EF06D0191");
        private static Guid PTZCalibrationType = new Guid("BB6609D8-AE70-46a1-9BA9-D2668B7A2749");
        private static Guid WaterMotionDetectionType = new Guid("2F507F6C-1755-4018-BA31-5128A34EF59E");
        private static Guid TrafficObstacleRuleType = new Guid("7FA62E74-EB8E-4794-BFE9-44F63FE273FA");
        private static Guid VMRRuleType = new Guid("75056038-985C-4CEC-B1EC-646BA7B78A80");
        private static Guid NMRRuleType = new Guid("74389024-EB0C-40D3-B939-293C2A00522A");
        /// <summary>
        /// GetRuleGuid maps each of these four PTZ variants to its VMD_ counterpart, so converted
        /// rules are written back under the non-PTZ id.
        /// </summary>
        public static Guid VMDPTZ_PersonMovingArea = new Guid("5F00682D-BE5D-4AD7-B8C5-05060F2BBC54");
        public static Guid VMDPTZ_PersonCrossingLine = new Guid("2663CF00-F548-40c4-91F4-2B4957ADCA24");
        public static Guid VMDPTZ_VehicleMovingArea = new Guid("BF7C63E3-5126-49ed-88BE-7A11E1C7B3BD");
        public static Guid VMDPTZ_VehicleCrossingLine = new Guid("FC69386E-0ED0-4ad5-BCC9-C217839326B3");
        public static Guid VMD_PersonMovingArea = new Guid("8145163D-C405-4d48-9162-E97D11255422"); 
        public static Guid VMD_PersonCrossingLine = new Guid("14C37FDC-7C5A-4b3c-9577-7EB8E81AF20C");
        public static Guid VMD_VehicleMovingArea = new Guid("DAAA0657-9291-41c3-A72D-2A7ABC6C80C8");
        public static Guid VMD_VehicleCrossingLine = new Guid("A2C850C6-9984-49d6-BD99-B45505558441");
        /// <summary>
        /// InsertRule gives this rule's default action the values 1,0,0,0,0,1.
        /// UpdateViTrackActionData rewrites the EVA_Data of its existing actions from 3 to 1.
        /// </summary>
        public static Guid ViTrack_SelfLock = new Guid("C97F2A9C-A542-440b-A7B5-FB9E8D8ACA8A");
        /// <summary>
        /// This id and ViTrack_Rule, Traffic_Obstcle_Rule, WaterVessel_Rule, DigitalInput_Rule and
        /// Stickiness_Rule form the deprecated set. Rules in that set are not converted and are
        /// deleted in the cleanup phase.
        /// </summary>
        public static Guid ViTrack_3DMasking = new Guid("80BE50C6-00BB-4b6a-A308-C146AD50F0B3");
        public static Guid ViTrack_Rule = new Guid("0b6e8aa7-279e-4017-af6f-b8f60c17823c");
        public static Guid Traffic_Obstcle_Rule = new Guid("23CAD851-D524-4f38-92CB-BADCA71F0B61");
        public static Guid NMD_AssetsProtection = new Guid("7693AB6D-B8CE-43f2-9E4A-A05C400A38DF");
        /// <summary>
        /// MR_Rule and NMR_Rule take their four documents from embedded resources instead of the
        /// native converter. They are written with SRL_UseEventEngine 0. An MR rule turns on
        /// metadata recording for its sensor, and either rule is deleted when it is attached to
        /// sensor type 4.
        /// </summary>
        public static Guid MR_Rule = new Guid("CA00B9FA-D29C-4335-9D4C-0234CA32347B");
        public static Guid NMR_Rule = new Guid("A8824692-A9B2-4DC3-B1F6-6760B919E69E");
        /// <summary>
        /// For this id and the next two, FixStatisticRuleParametersValues sets every
        /// ReportingIntervalSeconds in the statistics output to 0. The same happens for
        /// Stickiness_Rule when it is converted.
        /// </summary>
        public static Guid Grouping_Rule = new Guid("8762970E-AF7B-4e90-AC22-B4E0C94AFA2F");
        public static Guid Stickiness_Rule = new Guid("1B263C01-749F-42ba-B9C7-BDFB50E0A0ED");
        public static Guid Crowding_Rule = new Guid("DC4B67CB-E56B-485e-8859-21A33E58ECB7");
        public static Guid SpeedAnalysis_Rule = new Guid("69317FDF-3DA5-4744-BE63-C6FBF8A005C1");
        public static Guid WaterVessel_Rule = new Guid("A4DC1E77-E264-4037-A005-A756A4DC12A2");
        /// <summary>
        /// The algorithm and rule ids written on the companion rule that SetIgnoreActivityMaskData
        /// builds. UpdateIgnoreActivityMasksSchedules finds those rules by
        /// IgnoreActivityMaskRuleGuid.
        /// </summary>
        public static Guid IgnoreActivityMaskAlgorithemGuid = new Guid("EA471D61-35B3-4B76-9A69-2A6E22593819");
        public static Guid IgnoreActivityMaskRuleGuid = new Guid("8B0CA7E7-C683-4CDA-B43D-A7F5FF208C25");
        private static Guid CountRuleResetByEvent = new Guid("11111111-1111-1111-1111-111111111111");
        #endregion

        /// <summary>
        /// This flag is shared by every call in the process. It becomes true only when
        /// RuleConvertor_Init returns true, and nothing here resets it. After a false return or an
        /// exception it stays false, so the next call with conversion enabled tries again.
        /// </summary>
        static bool _ruleConvertorInitialized = false;

        /// <summary>
        /// Returns one row per rule-to-sensor link, so a rule attached to two sensors appears
        /// twice. The inner joins drop links that lack a tree entry, site, outpost or GRD row.
        /// PTZIsActive prefers the preset's camera over a direct PTZ camera. RuleScheduleCount
        /// counts the distinct schedule types linked with entity type 7, and is 0 when there are
        /// none. VIS_NAME is the first non-null of the video, PTZ, preset-camera and digital sensor
        /// names. The string ends with a space, so callers can append a WHERE clause directly.
        /// </summary>
        public static readonly string SelectRulesQuery =
                " SELECT SRL_Id,SRL_AlgorithmId,  " +
                " SRL_Name,  SRL_Description,  " +
                " GUIDRuleDescription_GRD.GRD_Rule,  SRL_IsActive,  " +
                " SRL_Data,  SRL_CalibrationId,   " +
                " SRL_RuleSubType,  SER_SensorId,  " +
                " SER_SensorType,   GUD_Description,  " +
                " SRL_RuleGUID,   SRL_ExternalId,  " +
                "  Site_SIT.SIT_Id,  Site_SIT.SIT_Name,  " +
                "  PTZPresets_PPS.PPS_Name,  " +
                "  PTZ.VIS_Name as PTZ_NAME,  " +
                "  DigitalSensor_DIS.DIS_Name,  DigitalSensor_DIS.DIS_IsActive,  " +
                "  VOP_Id,  VOP_DeviceName,  VOP_DeviceManufacturerName,  VOP_DeviceFirmware,  VOP_AgentVersion,  VOP_IsVAP,  VOP_Host,  " +
                "  VideoSensor_VIS.VIS_IsActive as VideoSensorIsActive,  " +
                "  CASE  " +
                "  WHEN PresetPTZ.VIS_IsActive IS NOT NULL THEN PresetPTZ.VIS_IsActive  " +
                "  WHEN PTZ.VIS_IsActive IS NOT NULL THEN PTZ.VIS_IsActive  " +
                "  END as PTZIsActive,  " +
                "  CASE " +
                "      WHEN RuleSceduleCount.ScheduleCount IS NULL THEN 0 " +
                "      WHEN RuleSceduleCount.ScheduleCount IS NOT NULL THEN RuleSceduleCount.ScheduleCount " +
                "  END as RuleScheduleCount,  " +
                "  TreeChain_TRE.SensorId_TRE As SensorId,  " +
                "  TreeChain_TRE.SensorType_TRE As SensorType, " +
                "  case " +
                "  when VideoSensor_VIS.VIS_Name Is Not Null Then VideoSensor_VIS.VIS_Name " +
                "  when PTZ.VIS_Name  Is Not Null Then PTZ.VIS_Name " +
                "  when PresetPTZ.VIS_Name  Is Not Null Then PresetPTZ.VIS_Name " +
                "  when DigitalSensor_DIS.DIS_Name Is  Not Null Then DigitalSensor_DIS.DIS_Name " +
                "  END as VIS_NAME " +
                "  FROM SensorRule_SRL  " +
                "  INNER JOIN  SensorToRule_SER on SER_RuleId=SRL_Id  " +
                "  INNER JOIN  TreeChain_TRE ON TreeChain_TRE.SensorId_TRE =  SensorToRule_SER.SER_SensorId " +
                "  AND TreeChain_TRE.SensorType_TRE = SensorToRule_SER.SER_SensorType " +
                "  INNER JOIN Site_SIT ON Site_SIT.SIT_Id = TreeChain_TRE.SiteId_TRE " +
                "  INNER JOIN VideoOutpost_VOP ON  VideoOutpost_VOP.VOP_Id = TreeChain_TRE.VideoOutpost_TRE " +
                "  INNER JOIN GUIDRuleDescription_GRD on GUIDRuleDescription_GRD.GRD_GUID = SensorRule_SRL.SRL_RuleGUID " +

                "  LEFT JOIN VideoSensor_VIS on SensorToRule_SER.SER_SensorId = VideoSensor_VIS.VIS_Id " +
                "  and SensorToRule_SER.SER_SensorType = 1 " +
                "  AND VideoSensor_VIS.VIS_EnablePTZ = 0  " +

                "  LEFT JOIN PTZPresets_PPS ON SensorToRule_SER.SER_SensorId = PTZPresets_PPS.PPS_PresetId " +
                "  and SensorToRule_SER.SER_SensorType = 4 " +
                "  LEFT JOIN VideoSensor_VIS PresetPTZ on PTZPresets_PPS.PPS_VideoSensorId = PresetPTZ.VIS_Id AND PresetPTZ.VIS_EnablePTZ = 1 " +

                "  LEFT JOIN VideoSensor_VIS PTZ on SensorToRule_SER.SER_SensorId = Ptz.VIS_Id " +
                "  And PTZ.VIS_EnablePTZ = 1  " +

                "  LEFT JOIN DigitalSensor_DIS on SensorToRule_SER.SER_SensorId = DigitalSensor_DIS.DIS_Id " +
                "  AND SensorToRule_SER.SER_SensorType = 2 " +

                "  LEFT JOIN GUIDDescription_GUD on GUD_GUID = SRL_AlgorithmId and GUD_Type=0  " +

                "  LEFT JOIN (Select RuleSchedules.EntityId, Count(*) as ScheduleCount  " +
                "  FROM " +
                "     (  " +
                "      SELECT ScheduleToEntity_STE.STE_EntityId EntityId, ScheduleType_STP.STP_Id " +
                "      FROM ScheduleToEntity_STE " +
                "      JOIN ScheduleEntry_SCH on ScheduleEntry_SCH.SCH_ScheduleId = ScheduleToEntity_STE.STE_ScheduleEntryId " +
                "      JOIN ScheduleType_STP ON  ScheduleType_STP.STP_Id =  ScheduleEntry_SCH.SCH_Type " +
                "      WHERE STE_EntityType = 7 " +
                "      GROUP BY ScheduleToEntity_STE.STE_EntityId, ScheduleType_STP.STP_Id " +
                "      ) RuleSchedules " +
                "  Group By RuleSchedules.EntityId) RuleSceduleCount on RuleSceduleCount.EntityId = SRL_Id ";
         

        #region RuleConverter
        /// <summary>
        /// Enables conversion, leaves out deprecated rules and digital inputs, passes an empty
        /// database name, loads every sensor from the database and applies no preset mapping.
        /// </summary>
        public static Dictionary<SensorIdType, List<RuleData>> GetSensorsConvertedRules(StreamWriter sw, string pluginFolderPath, string instance, string user, string password, out bool ruleError)
        {
            return GetSensorsConvertedRules(sw, pluginFolderPath, instance, user, password, string.Empty,
                true, false, false, null, null, out ruleError);
        }

        /// <summary>
        /// Loads the rule templates, initializes the native converter once per process, and
        /// converts the rules of every sensor. Returns null on any setup failure. ruleError reports
        /// a setup failure or an error on any sensor.
        /// </summary>
        public static Dictionary<SensorIdType, List<RuleData>> GetSensorsConvertedRules(StreamWriter sw, string pluginFolderPath, string instance, string user, string password, string dbName,
            bool preformConversion, bool withDepricated, bool withDigitalInput, IEnumerable<SensorIdType> sensors, IEnumerable<Tuple<int, int>> presetIdMapping, out bool ruleError)
        {
            InstallHelperUtils.WriteLine(sw, "GetSensorsConvertedRules started");
            string[] ruleTemplatesGuids;
            List<RuleTemplateRule> ruleTemplates = null;
            ruleError = false;

            // With conversion off, no templates are loaded and the native library is never
            // touched. ruleTemplates stays null, which makes GetRuleData copy rule fields without
            // converting them.
            if (preformConversion)
            {
                try
                {
                    // The templates come from an embedded resource, not from disk. A missing
                    // resource or a parse error ends the whole call with null.
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("UpgradeHelper.UpgradeSteps.RuleTemplate.xml"))
                        ruleTemplates = RuleTemplateWrapper.GetRuleTemplates(stream, out ruleTemplatesGuids);
                }
                catch (Exception err)
                {
                    InstallHelperUtils.WriteLine(sw, "Failed loading rule templates", err);
                    InstallHelperUtils.WriteLine(sw, "GetSensorsConvertedRules finished");
                    ruleError = true;
                    return null;
                }
                // The flag check makes native initialization happen once per process. Later calls
                // reuse the earlier success and only reload the templates.
                if (!_ruleConvertorInitialized)
                {
                    try
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("Initializing RoleConvertor.dll with plugin path {0}", pluginFolderPath));
                        // If Init returns false without throwing, no error is logged here. The
                        // flag stays false and the check below falls through to "Failed
                        // initializing".
                        _ruleConvertorInitialized = RuleConvertor_Init(pluginFolderPath);
                    }
                    catch (Exception err)
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("Failed initializing {0}", RULECONVERTOR_DLL), err);
                        InstallHelperUtils.WriteLine(sw, "GetSensorsConvertedRules finished");
                        ruleError = true;
                        return null;
                    }
                }
            }

            // Work goes ahead when the converter is ready or when no conversion was requested.
            // Templates are non-null past this point only when initialization has succeeded.
            if (_ruleConvertorInitialized || !preformConversion)
            {
                if (_ruleConvertorInitialized)
                    InstallHelperUtils.WriteLine(sw, string.Format("{0} initialized", RULECONVERTOR_DLL));
                else InstallHelperUtils.WriteLine(sw, "GetSensorsConvertedRules called in no conversion mode");
                // A caller-supplied sensor list skips the database lookup and the digital-input
                // option.
                if (sensors == null)
                {
                    sensors = GetSensorIds(sw, instance, user, password, dbName, withDigitalInput, out ruleError);
                    // A null result means GetSensorIds threw. It has already set ruleError to
                    // true, so that value is returned with null.
                    if (sensors == null)
                    {
                        InstallHelperUtils.WriteLine(sw, "GetSensorsConvertedRules finished");
                        return null;
                    }
                }

                // Keyed by SensorIdType. If the same sensor occurs twice in the input, the second
                // pass finds the key present and appends its rules to the same list again.
                Dictionary<SensorIdType, List<RuleData>> sensorRulesDictionary = new Dictionary<SensorIdType, List<RuleData>>();
                foreach (SensorIdType sensorId in sensors)
                {
                    if (!sensorRulesDictionary.ContainsKey(sensorId))
                        sensorRulesDictionary.Add(sensorId, new List<RuleData>());
                    // An error on any sensor stays reported, whatever the later sensors do.
                    bool sensorRuleError;
                    // ConvertSensorRules adds to sensorRulesDictionary[sensorId] without checking
                    // for the key, so the entry created just above must exist first.
                    ConvertSensorRules(sw, sensorId, instance, user, password, dbName, sensorRulesDictionary, ruleTemplates, withDepricated, 
                        presetIdMapping, out sensorRuleError);
                    ruleError |= sensorRuleError;
                }

                InstallHelperUtils.WriteLine(sw, "GetSensorsConvertedRules finished");
                return sensorRulesDictionary;
            }

            InstallHelperUtils.WriteLine(sw, "Failed initializing");
            InstallHelperUtils.WriteLine(sw, "GetSensorsConvertedRules finished");
            ruleError = true;
            return null;
        }
        #endregion

        #region Ignore Activity Mask
        /// <summary>
        /// Links every rule whose SRL_RuleGUID is IgnoreActivityMaskRuleGuid to schedule 1 with
        /// entity type 7, in a single INSERT ... SELECT and outside any transaction. InsertRule
        /// adds the same link when withSchedule is true. Any exception is logged and turns into
        /// false.
        /// </summary>
        public static bool UpdateIgnoreActivityMasksSchedules(StreamWriter sw, string instance, string user, string password)
        {
            try
            {
                InstallHelperUtils.WriteLine(sw, "Inserting schedule for ignore activity mask");

                DbConnection conn = InstallHelperDBUtils.GetConnection(sw, instance, user, password);
                InstallHelperUtils.WriteLine(sw, "Connection to db created");
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    // The Guid is formatted in its default hyphenated form inside quotes, which is
                    // the same text format the other queries in this class compare against.
                    cmd.CommandText = string.Format(
                        "Insert into Schedules2Entities_S2N(S2E_ScheduleId, S2E_EntityId, S2E_EntityType) " +
                        "(Select 1, SRL_Id, 7 From SensorRule_SRL Where SRL_RuleGUID = '{0}')", IgnoreActivityMaskRuleGuid);

                    cmd.ExecuteNonQuery();
                }

                InstallHelperUtils.WriteLine(sw, "Finished inserting schedule for ignore activity mask");
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, "Failed inserting schedule for ignore activity mask");
                InstallHelperUtils.WriteLine(sw, err.ToString());
                return false;
            }
            return true;
        }
        #endregion

        #region UpdateSensorRules
        /// <summary>
        /// Same as the full overload without a progress callback. The success flag is discarded.
        /// </summary>
        public static void UpdateSensorRules(StreamWriter sw, string instance, string user, string password,
            Dictionary<SensorIdType, List<RuleData>> sensorRuleDictionary, List<UpgradeHelper.MigrationReadiness.MigrationIssueInfo> issues)
        {
            UpdateSensorRules(sw, instance, user, password, sensorRuleDictionary, null, issues);
        }

        /// <summary>
        /// Writes converted rules back in two phases. Phase one uses one transaction per sensor: it
        /// updates each rule, possibly adds a mask rule, clears the old data and trims actions.
        /// Phase two is one cleanup transaction. A null or empty dictionary returns true without
        /// opening a connection. The result is false when any rule failed or when either phase
        /// threw.
        /// </summary>
        public static bool UpdateSensorRules(StreamWriter sw, string instance, string user, string password,
            Dictionary<SensorIdType, List<RuleData>> sensorRuleDictionary, Action<int, string, string, string> prograssChanged, List<UpgradeHelper.MigrationReadiness.MigrationIssueInfo> issues)
        {
            InstallHelperUtils.WriteLine(sw, "UpdateSensorRules started");
            bool ok = true;
            if (sensorRuleDictionary == null || !sensorRuleDictionary.Any())
            {
                InstallHelperUtils.WriteLine(sw, "UpdateSensorRules finished");
                return ok;
            }

            DbConnection conn = null;
            // The total is counted before anything is written, so the progress percentage is
            // relative to every rule in the dictionary.
            int totlaRules = 0;
            foreach (SensorIdType sensorId in sensorRuleDictionary.Keys)
            {
                totlaRules += sensorRuleDictionary[sensorId].Count;
            }
            try
            {
                conn = InstallHelperDBUtils.GetConnection(sw, instance, user, password);
                InstallHelperUtils.WriteLine(sw, "Connection to db created");
                // These lists collect rules for the issue report written after all sensors have
                // been processed.
                List<RuleData> digitalOutputRule = new List<RuleData>();
                List<RuleData> ignoreActivityRules = new List<RuleData>();
                List<RuleData> multipleSchedulesRules = new List<RuleData>();
                List<RuleData> allRules = new List<RuleData>();
                Dictionary<Guid, UpgradeHelper.MigrationReadiness.MigrationIssueInfo> notMigratedRules = new Dictionary<Guid, UpgradeHelper.MigrationReadiness.MigrationIssueInfo>();

                InstallHelperUtils.WriteLine(sw, "transaction started");

                // upgrade the rules.
                int currentRuleNumber = 0;
                // Each sensor gets its own transaction. A failure on one rule rolls back
                // everything done for that sensor, while sensors committed earlier stay committed.
                foreach (SensorIdType sensorId in sensorRuleDictionary.Keys)
                {
                    // Despite its name, rollback stays true while every rule succeeds, and that
                    // value selects Commit. The catch sets it to false to roll back.
                    bool rollback = true;
                    List<RuleData> ruleWithMultipeMasks = new List<RuleData>();

                    using (DbTransaction trans = conn.BeginTransaction())
                    {
                        // Only the first rule on a sensor that carries mask data gets a companion
                        // mask rule inserted. Later rules on the same sensor that have a block
                        // zone are collected for the "Removed ignore activity (yellow) mask" issue
                        // instead.
                        bool hasIgnoreActivityMask = false;
                        // Every rule is added here, including rules of sensors that are later
                        // rolled back. DeleteMultipleScheduleEntries works from this list.
                        allRules.AddRange(sensorRuleDictionary[sensorId]);
                        foreach (RuleData data in sensorRuleDictionary[sensorId])
                        {
                            try
                            {
                                // Recorded before the update, so a shutdown mask is reported even
                                // if the update of that rule then fails.
                                if (data.HasShutdownMask)
                                {
                                    ignoreActivityRules.Add(data);
                                }
                                // UpdateRule lets exceptions through, which sends control to the
                                // catch below and rolls back this sensor.
                                UpdateRule(sw, data, conn, trans);
                                if (data.IgnoreActivityMaskData != null)
                                {
                                    if (!hasIgnoreActivityMask)
                                    {
                                        hasIgnoreActivityMask = true;
                                        // Passes false for withSchedule, so the new mask rule gets
                                        // no schedule link here;
                                        // UpdateIgnoreActivityMasksSchedules adds those links.
                                        // InsertRule catches its own errors and returns -1, so a
                                        // failed insert does not roll back the sensor.
                                        InsertRule(sw, data.IgnoreActivityMaskData, conn, trans, data.SensorId, sensorId, null, false);
                                    }
                                    else if(data.HasBlockMask)
                                    {
                                        ruleWithMultipeMasks.Add(data);
                                    }
                                }
                                // The old-format payload is cleared after the new documents are
                                // stored. From here on the rule row holds only the converted data.
                                DeleteObsoleteRuleData(sw, conn, trans, data.RuleId);
                                UpdateDefaultRuleAction(sw, conn, trans, data.RuleId);
                                if (data.RuleGuid == MR_Rule)
                                {
                                    EnableSensorMetadataSave(sw, conn, trans, sensorId, true);
                                }
                                // Returns -1 on failure, 0 when there was nothing to delete, and
                                // otherwise the number of actions removed. Only a positive count
                                // reports the rule, and a failure there does not stop the update.
                                int delRes = DeleteRuleDigitalOutputActions(sw, conn, trans, data.RuleId);
                                if (issues != null && delRes > 0 && delRes != -1)
                                    digitalOutputRule.Add(data);
                                currentRuleNumber++;
                                // Example: the 3rd of 8 rules gives 3 / 8.0 * 100 = 37.5, which
                                // the int cast truncates to 37.
                                if (prograssChanged != null)
                                    prograssChanged(((int)(currentRuleNumber / (float)totlaRules * 100)), data.Name, data.SensorName, data.SiteName);
                            }
                            catch (Exception err)
                            {
                                ok = false;
                                string failureMessage = string.Format("Failed updating rule {0} - {1}.", data.RuleId, data.Name);
                                // Failures are keyed by RuleGuid, so several failing rules of the
                                // same type produce one issue entry carrying the latest failure
                                // message.
                                if (issues != null)
                                {
                                    if (notMigratedRules.ContainsKey(data.RuleGuid))
                                        notMigratedRules[data.RuleGuid].Error = failureMessage;
                                    else
                                    {
                                        notMigratedRules.Add(data.RuleGuid, new UpgradeHelper.MigrationReadiness.MigrationIssueInfo(data.SubType, null));
                                        notMigratedRules[data.RuleGuid].Error = failureMessage;
                                    }
                                }
                                InstallHelperUtils.WriteLine(sw, failureMessage, err);
                                rollback = false;
                                // Stops processing this sensor's remaining rules. They are not
                                // counted toward progress, so the callback may never reach 100.
                                break;
                            }
                        }
                        if (rollback)
                        {
                            trans.Commit();
                            InstallHelperUtils.WriteLine(sw, "transaction commited");
                        }
                        else
                        {
                            trans.Rollback();
                            InstallHelperUtils.WriteLine(sw, "transaction rolled back");
                        }
                        // Added even when the sensor was rolled back, so those rules are still
                        // reported as having lost their mask.
                        if (ruleWithMultipeMasks.Count > 0)
                            multipleSchedulesRules.AddRange(ruleWithMultipeMasks);
                    }
                }
                // Issues are appended in this order: removed digital outputs, shutdown masks,
                // extra masks, then failed rules.
                if (issues != null)
                {
                    issues.AddRange(digitalOutputRule.Select(data => new UpgradeHelper.MigrationReadiness.MigrationIssueInfo("Removed digital output action", string.Format("Site: {0}; Sensor: {1}; Rule: {2}", data.SiteName, data.SensorName, data.Name))));
                    issues.AddRange(ignoreActivityRules.Select(data => new UpgradeHelper.MigrationReadiness.MigrationIssueInfo("Removed shutdown (green) mask", string.Format("Site: {0}; Sensor: {1}; Rule: {2}", data.SiteName, data.SensorName, data.Name))));
                    issues.AddRange(multipleSchedulesRules.Select(data => new UpgradeHelper.MigrationReadiness.MigrationIssueInfo("Removed ignore activity (yellow) mask", string.Format("Site: {0}; Sensor: {1}; Rule:{2}", data.SiteName, data.SensorName, data.Name))));
                    foreach (KeyValuePair<Guid, UpgradeHelper.MigrationReadiness.MigrationIssueInfo> rule in notMigratedRules)
                    {
                        // Every entry added above has its Error set as soon as it is created, so
                        // each one is reported as "Not Migrated".
                        if (!string.IsNullOrEmpty(rule.Value.Error))
                            rule.Value.Description = "Not Migrated";
                        issues.Add(rule.Value);
                    }
                }

                // The order matters: DeleteObsoleteRules produces the ids that
                // DeleteObsoleteEvents consumes. Four of these six steps catch their own
                // exceptions and only log them. The obsolete-rule and schedule lookups read
                // through FillTableDuringUpgrade with the credentials, not through this
                // transaction.
                using (DbTransaction trans = conn.BeginTransaction())
                {
                    DisableMrNmrRulesUseEventEngine(sw, conn, trans);
                    IEnumerable<uint> obsoleteRule;
                    DeleteObsoleteRules(sw, instance, user, password, conn, trans, issues, out obsoleteRule);
                    DeleteObsoleteEvents(sw, instance, user, password, conn, trans, obsoleteRule);
                    DeleteMultipleScheduleEntries(sw, instance, user, password, conn, trans, allRules, issues);
                    SensorUpdateHelper.DeleteViTrackPresets(sw, conn, trans);
                    UpdateViTrackActionData(sw, conn, trans);
                    trans.Commit();
                    InstallHelperUtils.WriteLine(sw, "transaction commited");
                }
            }
            catch (Exception err)
            {
                // Reached on a connection failure or an exception in the cleanup transaction. In
                // that case the using block disposes the transaction without committing it.
                ok = false;
                InstallHelperUtils.WriteLine(sw, "UpdateSensorRules failed ", err);
            }
            finally
            {
                // The connection is closed whether or not an exception occurred, including when
                // phase two fails.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
                InstallHelperUtils.WriteLine(sw, "UpdateSensorRules finished");
            }
            return ok;
        }

        /// <summary>
        /// Sets EVA_Data to 1 on every action with EVA_Data 3 that is linked to a ViTrack_SelfLock
        /// rule, so existing actions match the value InsertRule gives new ones. Errors are logged
        /// and otherwise ignored, and the cleanup transaction still commits.
        /// </summary>
        private static void UpdateViTrackActionData(StreamWriter sw, DbConnection connection, DbTransaction tran)
        {
            try
            {
                InstallHelperUtils.WriteLine(sw, "Updating viTrack Action Data from 3 to 1");
                string delQuery = " Update EventAction_EVA " +
                                  " set Eva_Data = 1 " +
                                  " From EventAction_EVA " +
                                  " Join RuleEvent_REV on RuleEvent_REV.REV_EventActionId = EventAction_EVA.Eva_Id " +
                                  " Join SensorRule_SRL on SensorRule_SRL.SRL_Id = RuleEvent_REV.REV_RuleId " +
                                  " Where EVA_Data = 3 and SRL_RuleGUID = '" + ViTrack_SelfLock + "'";
                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.Transaction = tran;
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = delQuery;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, "Failed updating viTrack Action Data from 3 to 1");
                InstallHelperUtils.WriteLine(sw, err.ToString());
            }
        }

        /// <summary>
        /// Finds this rule's actions with EVA_ActionType 2 through the open transaction and removes
        /// each action together with its RuleEvent_REV link. Returns the number removed, 0 when
        /// there were none, or -1 after any exception. A partial delete before a failure stays in
        /// the transaction.
        /// </summary>
        private static int DeleteRuleDigitalOutputActions(StreamWriter sw, DbConnection connection, DbTransaction tran, int ruleId)
        {
            try
            {
                InstallHelperUtils.WriteLine(sw, string.Format("Deleting rule digital output actions for rule {0}", ruleId));
                DataTable dt = InstallHelperDBUtils.FillTable(
                    " SELECT EventAction_EVA.EVA_Id " +
                    " FROM EventAction_EVA " +
                    " Join RuleEvent_REV on EventAction_EVA.EVA_Id = RuleEvent_REV.REV_EventActionId " +
                    " Join SensorRule_SRL on RuleEvent_REV.REV_RuleId = SensorRule_SRL.Srl_Id " +
                    " WHERE EVA_ActionType = 2 And SRL_ID = " + ruleId, connection, tran);

                if (dt.Rows.Count == 0)
                {
                    return 0;
                }
                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.Transaction = tran;
                    cmd.CommandType = CommandType.Text;
                    foreach (DataRow row in dt.Rows)
                    {
                        int actionId = (int)row["EVA_Id"];
                        // Both statements are sent in one command. The link row is deleted before
                        // the action it references.
                        cmd.CommandText = string.Format(
                                " Delete From RuleEvent_REV Where REV_RuleId = {0} And REV_EventActionId = {1} " +
                                " Delete From EventAction_EVA Where EVA_Id = {1}", ruleId, actionId);
                        cmd.ExecuteNonQuery();
                    }
                }

                InstallHelperUtils.WriteLine(sw, string.Format("Deleted {0} digital output actions from rule {1}", dt.Rows.Count, ruleId));
                return dt.Rows.Count;
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, "Failed deleting rule digital output actions", err);
                return -1;
            }
        }

        /// <summary>
        /// Keeps the first schedule type returned for each rule and detaches the rest. Example: a
        /// rule linked to three schedule types loses two links, and each removal adds a "Predefined
        /// schedule" issue. Candidates come from RuleScheduleCount captured at conversion time, and
        /// each one is re-queried before deleting.
        /// </summary>
        private static void DeleteMultipleScheduleEntries(StreamWriter sw, string instance, string user, string password, DbConnection connection, DbTransaction tran, IEnumerable<RuleData> rulesData, List<UpgradeHelper.MigrationReadiness.MigrationIssueInfo> issues)
        {
            InstallHelperUtils.WriteLine(sw, "Removing multilpe schedules from rules");
            
            IEnumerable<RuleData> rulesWithMultipleSchdules = rulesData.Where(r => r.RuleScheduleCount > 1);
            if (rulesWithMultipleSchdules == null || !rulesWithMultipleSchdules.Any())
            {
                InstallHelperUtils.WriteLine(sw, "No rules with multilpe schedules.");
                return;
            }

            InstallHelperUtils.WriteLine(sw, string.Format("Found {0} rules with more then one schedule", rulesWithMultipleSchdules.Count()));
            List<ScheduleRuleLinkData> linksToRemove = new List<ScheduleRuleLinkData>();
            foreach (RuleData ruleData in rulesWithMultipleSchdules)
            {
                string rulesSchedulesQuery = " SELECT ScheduleToEntity_STE.STE_EntityId EntityId, ScheduleType_STP.STP_Id ScheduleId, ScheduleType_STP.STP_Name ScheduleName " +
                                             " FROM ScheduleToEntity_STE " +
                                             " JOIN ScheduleEntry_SCH on ScheduleEntry_SCH.SCH_ScheduleId = ScheduleToEntity_STE.STE_ScheduleEntryId " +
                                             " JOIN ScheduleType_STP ON  ScheduleType_STP.STP_Id =  ScheduleEntry_SCH.SCH_Type " +
                                             " WHERE STE_EntityType = 7 AND STE_EntityId = " + ruleData.RuleId +
                                             " GROUP BY ScheduleToEntity_STE.STE_EntityId, ScheduleType_STP.STP_Id,ScheduleType_STP.STP_Name" +
                                             " ORDER BY ScheduleToEntity_STE.STE_EntityId ";
        
                DataTable dt = InstallHelperDBUtils.FillTableDuringUpgrade(sw, rulesSchedulesQuery, instance, user, password);
                // With zero or one schedule row there is nothing to detach, even if the count
                // captured at conversion time was higher.
                if (dt != null && dt.Rows.Count > 1)
                {
                    for (int i = 1; i < dt.Rows.Count; i++)
                    {
                        // The RuleData travels with the link so that the site, sensor and rule
                        // names can go into the issue text.
                        linksToRemove.Add(new ScheduleRuleLinkData((int)dt.Rows[i]["ScheduleId"], ruleData.RuleId, dt.Rows[i]["ScheduleName"].ToString().Trim(), ruleData));
                    }
                }
            }

            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = tran;
                // Each delete has its own try, so one failure records a "Failed removing redundant
                // schedule" issue and the loop continues inside the same transaction.
                foreach (ScheduleRuleLinkData linkData in linksToRemove)
                {
                    try
                    {
                       // Removes every STE row that links the rule to any schedule entry of this
                       // schedule type, not only a single row.
                       string delRuleSchedulesQuery = " DELETE ScheduleToEntity_STE " +
                                                      " FROM ScheduleToEntity_STE " +
                                                      " JOIN ScheduleEntry_SCH ON ScheduleEntry_SCH.SCH_ScheduleId = ScheduleToEntity_STE.STE_ScheduleEntryId " +
                                                      " JOIN ScheduleType_STP ON  ScheduleType_STP.STP_Id =  ScheduleEntry_SCH.SCH_Type " +
                                                      " WHERE ScheduleToEntity_STE.STE_EntityId = " + linkData.RuleId + 
                                                      " AND ScheduleType_STP.STP_Id = " + linkData.ScheduleId + 
                                                      " AND ScheduleToEntity_STE.STE_EntityType = 7";

                        cmd.CommandText = delRuleSchedulesQuery;
                        cmd.ExecuteNonQuery();
                        if (issues != null)
                        {
                            issues.Add(new UpgradeHelper.MigrationReadiness.MigrationIssueInfo(string.Format("Predefined schedule '{0}'", linkData.ScheduleName), string.Format("Detached from: Site: {0}; Sensor: {1}; Rule: {2}", linkData.Data.SiteName, linkData.Data.SensorName, linkData.Data.Name)));
                        }
                        InstallHelperUtils.WriteLine(sw, string.Format("Deleted link schedule: {0} - rule: {1}, site: {2}, sensor: {3}", linkData.ScheduleName, linkData.Data.Name, linkData.Data.SiteName, linkData.Data.SensorName));
                    }
                    catch (Exception err)
                    {
                        if (issues != null)
                        {
                            issues.Add(new UpgradeHelper.MigrationReadiness.MigrationIssueInfo(string.Format("Redundant schedule '{0}' for a rule '{1}'", linkData.ScheduleName, linkData.Data.Name), "Failed removing redundant schedule"));
                        }
                        InstallHelperUtils.WriteLine(sw, string.Format("Failed deleting link schedule: {0} - rule: {1}, site: {2}, sensor: {3}", linkData.ScheduleName, linkData.Data.Name, linkData.Data.SiteName, linkData.Data.SensorName), err);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the Events_EVS rows that belong to the rules DeleteObsoleteRules has just
        /// removed. A null list, which that method leaves when it fails early, produces an IN list
        /// with only NULL, and nothing is deleted. Errors are logged and ignored.
        /// </summary>
        private static void DeleteObsoleteEvents(StreamWriter sw, string instance, string user, string password, DbConnection connection, DbTransaction tran, IEnumerable<uint> obsoleteRuleIdes)
        {
            try
            {

                InstallHelperUtils.WriteLine(sw, "Deleting Obsolete events started");

                StringBuilder delEventsQuery = new StringBuilder();
                // The list is seeded with NULL so the IN clause is never empty; NULL matches no
                // rule id. The trailing comma is then trimmed off. Example: ids 5 and 9 give
                // "(NULL,5,9)".
                delEventsQuery.Append("(");
                delEventsQuery.Append("NULL,");

                if (obsoleteRuleIdes != null)
                {
                    foreach (uint ruleId in obsoleteRuleIdes)
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("Deleting events associated with rule id {0}", ruleId));

                        delEventsQuery.Append(ruleId);
                        delEventsQuery.Append(",");
                    }
                }
                // Drops the last comma. With no ids, "(NULL," becomes "(NULL" and then "(NULL)".
                delEventsQuery.Remove(delEventsQuery.Length - 1, 1);
                delEventsQuery.Append(")");

                string query2 = "Delete From Events_EVS Where EVS_RuleId in " + delEventsQuery.ToString();
                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.Transaction = tran;
                    cmd.CommandText = query2;
                    cmd.CommandType = CommandType.Text;
                    cmd.ExecuteNonQuery();
                }

                InstallHelperUtils.WriteLine(sw, "Deleting Obsolete events finished");
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, "Failed deleteing obsolete events. ", err);
            }
        }

        /// <summary>
        /// Sets Activate to 1 and Duration to 300 on this rule's actions that still have Activate
        /// 0, Duration 0 and Data 7. These are the values InsertRule gives a new default action.
        /// There is no try here, so a failure rolls back the sensor's transaction.
        /// </summary>
        private static void UpdateDefaultRuleAction(StreamWriter sw, DbConnection connection, DbTransaction tran, int ruleId)
        {
            InstallHelperUtils.WriteLine(sw, string.Format("Updating default rule action for rule {0}", ruleId.ToString()));
            string query = "update EventAction_EVA SET EVA_Activate = 1, EVA_Duration = 300 " +
                           "FROM  EventAction_EVA JOIN RuleEvent_REV on EventAction_EVA.Eva_Id = Rev_EventActionId " +
                           "WHERE EVA_Activate = 0 and EVA_Duration = 0 and EVA_Data = 7 AND RuleEvent_REV.rev_ruleId = " + ruleId;

            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = query;
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// For a PTZ preset the id is a preset id, so the update joins through PTZPresets_PPS to
        /// the owning camera. Any other sensor id is used directly as VIS_Id. UpdateSensorRules
        /// calls this with true for MR rules, and exceptions roll back that sensor.
        /// </summary>
        private static void EnableSensorMetadataSave(StreamWriter sw, DbConnection connection, DbTransaction tran, SensorIdType sensorIdType, bool enable)
        {
            InstallHelperUtils.WriteLine(sw, string.Format("Enabling metadata save on {0} {1}", sensorIdType.SensorType.ToString(), sensorIdType.Id));
            string query = string.Empty;
            int enableInt = enable ? 1 : 0;

            if (sensorIdType.SensorType == SensoreType.PTZPreset)
            {
                query = string.Format("UPDATE VideoSensor_VIS SET VIS_MetadataRecordingEnable = {0} FROM VideoSensor_VIS INNER JOIN PTZPresets_PPS ON VIS_Id=PPS_VideoSensorId " +
                                     "WHERE PPS_PresetId = {1}", enableInt, sensorIdType.Id);
            }
            else
            {
                query = string.Format("UPDATE VideoSensor_VIS SET VIS_MetadataRecordingEnable = {0} WHERE VIS_Id = {1}", enableInt, sensorIdType.Id);
            }
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = query;
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sets SRL_UseEventEngine to 0 on every MR and NMR rule in the database, matching the
        /// value InsertRule uses for those ids. Errors are logged and ignored.
        /// </summary>
        private static void DisableMrNmrRulesUseEventEngine(StreamWriter sw, DbConnection connection, DbTransaction tran)
        {
            try
            {
                InstallHelperUtils.WriteLine(sw, "Disabling SRL_UseEventEngine for MR, NMR rules");

                string useEventEngineQuery = string.Format("UPDATE SensorRule_SRL SET SRL_UseEventEngine = 0 " +
                                                           "WHERE SRL_RuleGUID in ('{0}','{1}')", MR_Rule, NMR_Rule);

                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.Transaction = tran;
                    cmd.CommandText = useEventEngineQuery;
                    cmd.CommandType = CommandType.Text;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, "Failed Disabling SRL_UseEventEngine for MR, NMR rules. ", err);
            }
        }

        /// <summary>
        /// Collects rules from two queries: rules in the deprecated set plus MR or NMR rules on
        /// sensor type 4, and rules with no sensor link. Each rule is deleted together with its
        /// event actions, its links and its row, and an issue is added per rule except for NMR. Any
        /// exception outside the per-rule loop adds one generic issue.
        /// </summary>
        private static void DeleteObsoleteRules(StreamWriter sw, string instance, string user, string password, 
            DbConnection connection, DbTransaction tran, List<UpgradeHelper.MigrationReadiness.MigrationIssueInfo> issues, out IEnumerable<uint> obsoleteRuleIdes)
        {
            // This stays null when the method fails before deleting; otherwise it holds the ids of
            // the rules that were deleted.
            obsoleteRuleIdes = null;
            try
            {
                InstallHelperUtils.WriteLine(sw, "DeleteObsoleteRules started");
                string rulesQuery = SelectRulesQuery + 
                                    "WHERE SRL_RuleGUID in ('" + 
                                    ViTrack_3DMasking + "','" +
                                    ViTrack_Rule + "','" +
                                    Traffic_Obstcle_Rule + "','" +
                                    WaterVessel_Rule + "','" +
                                    DigitalInput_Rule + "','" +
                                    Stickiness_Rule + 
                                    "')OR (SensorRule_SRL.SRL_Ruleguid in ('" + 
                                    MR_Rule + "','" + NMR_Rule +
                                    "') And Ser_sensortype = 4 )";

                // Rows come from SelectRulesQuery, so GetRuleData can read them. With null
                // templates it only copies fields. A rule linked to several sensors is queued once
                // per link; later deletes of the same id affect no rows, and the id is recorded
                // again.
                DataTable dt = InstallHelperDBUtils.FillTableDuringUpgrade(sw, rulesQuery, instance, user, password);
                List<RuleData> rulesToDel = new List<RuleData>();
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        SensorIdType sensorIdType = new SensorIdType() { Id = (int)row["SER_SensorId"], SensorType = (SensoreType)(int)row["SER_SensorType"] };
                        RuleData data = GetRuleData(sw, row, sensorIdType, null, null);
                        rulesToDel.Add(data);
                        // NMR removals are silent. MR and ViTrack_Rule get fixed texts, preset
                        // rules also name the preset, and every other rule uses its subtype.
                        if (issues != null && data.RuleGuid != NMR_Rule)
                        {
                            if (data.RuleGuid == MR_Rule)
                            {
                                issues.Add(new UpgradeHelper.MigrationReadiness.MigrationIssueInfo("Removed GarsaRen PTZ rule", string.Format("Site: {0}; Sensor: {1}; Rule: GarsaRen PTZ", data.SiteName, data.SensorName)));
                            }
                            else if (data.RuleGuid == ViTrack_Rule)
                            {
                                issues.Add(new UpgradeHelper.MigrationReadiness.MigrationIssueInfo("Removed Vi-Track PTZ rule", string.Format("Site: {0}; Sensor: {1}; Rule: {2}", data.SiteName, data.SensorName, data.Name)));
                            }
                            else if (data.SensorType == SensoreType.PTZPreset)
                            {
                                issues.Add(new UpgradeHelper.MigrationReadiness.MigrationIssueInfo("Removed " + data.SubType + " rule", string.Format("Site: {0}; Sensor: {1}; Preset: {2}; Rule: {3}", data.SiteName, data.SensorName, data.PresetName, data.Name)));
                            }
                            else
                            {
                                issues.Add(new UpgradeHelper.MigrationReadiness.MigrationIssueInfo("Removed " + data.SubType + " rule", string.Format("Site: {0}; Sensor: {1}; Rule: {2}", data.SiteName, data.SensorName, data.Name)));
                            }
                        }
                        
                    }
                }

                //Look for rules with no sensor and delete them
                rulesQuery = "Select SRL_ID, SRL_RuleGUID, SRL_RuleSubType, SER_SensorId,SER_SensorType, SRL_Name From SensorRule_SRL " +
                             " LEFT JOIN SensorToRule_SER on SensorRule_SRL.SRL_Id =  SensorToRule_SER.SER_RuleId " +
                             "WHERE SensorToRule_SER.SER_SensorId is null and SRL_AlgorithmId != '00000000-0000-0000-0000-000000000000' ";

                dt = InstallHelperDBUtils.FillTableDuringUpgrade(sw, rulesQuery, instance, user, password);

                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // These rows have no sensor, so only the id, mapped guid, subtype and name
                        // are filled, and the issue text carries just the rule name.
                        RuleData data = new RuleData()
                        {
                            RuleId = (int)row["SRL_Id"],
                            RuleGuid = GetRuleGuid(Guid.Parse(row["SRL_RuleGUID"].ToString().Trim())),
                            SubType = row["SRL_RuleSubType"].ToString().Trim(),
                            Name = row["SRL_Name"].ToString().Trim()
                        };

                        rulesToDel.Add(data);
                        if (issues != null)
                        {
                            issues.Add(new UpgradeHelper.MigrationReadiness.MigrationIssueInfo("Removed " + data.SubType + " rule", string.Format("Rule:{0}", data.Name)));
                        }
                    }
                }

                // The out list is set before any delete, so it collects ids as they succeed. A
                // rule whose batch threw is not in it, and its events are left alone.
                List<uint> deletedRuleIds = new List<uint>();
                obsoleteRuleIdes = deletedRuleIds;
                using (DbCommand cmd = connection.CreateCommand())
                {

                    cmd.Transaction = tran;
                    cmd.CommandType = CommandType.Text;
                    // OleDb binds the single ? marker below by position.
                    DbParameter ruleIdParam = cmd.CreateParameter();
                    // This single parameter object is reused for every rule; only its Value
                    // changes on each pass.
                    ruleIdParam.ParameterName = "@RuleId";
                    ruleIdParam.DbType = DbType.Int32;
                    cmd.Parameters.Add(ruleIdParam);
                    foreach (RuleData data in rulesToDel)
                    {
                        try
                        {
                            InstallHelperUtils.WriteLine(sw, string.Format("Deleting Rule {0}", data.RuleId + " - " + data.Name));

                            string ruleId = data.RuleId.ToString();
                            ruleIdParam.Value = data.RuleId;

                            // The RuleEvent_REV links of the event actions that belong to the rule,
                            // or that activate it, are deleted first, as they reference those
                            // actions; @EVA_Ids keeps the linked action ids. Then the actions, the
                            // sensor links and the rule row itself are deleted.
                            cmd.CommandText =
                                " DECLARE @SRL_Id INT; SET @SRL_Id = ?; DECLARE @EVA_Ids TABLE (EVA_Id INT) " +
                                " DELETE FROM RuleEvent_REV OUTPUT DELETED.REV_EventActionId INTO @EVA_Ids WHERE REV_RuleId = @SRL_Id " +
                                " OR REV_EventActionId IN (SELECT EVA_Id FROM EventAction_EVA WHERE EVA_ActivatedRuleId = @SRL_Id) " +
                                " DELETE EventAction_EVA " +
                                " where EVA_Id IN " +
                                " (SELECT EVA_Id FROM @EVA_Ids) " +
                                " OR EVA_ActivatedRuleId = " + ruleId +
                                " DELETE FROM SensorToRule_SER WHERE SER_RuleId = " + ruleId +
                                " DELETE FROM SensorRule_SRL WHERE SRL_Id = " + ruleId;

                            // A failed batch is only logged. The issue entry added earlier for
                            // that rule stays in the list.
                            cmd.ExecuteNonQuery();
                            deletedRuleIds.Add((uint)data.RuleId);

                            InstallHelperUtils.WriteLine(sw, string.Format("Rule {0} - {1} was deleted", data.RuleId, data.Name));
                        }
                        catch
                        {
                            InstallHelperUtils.WriteLine(sw, string.Format("Failed deleting rule {0} - {1}", data.RuleId, data.Name));
                        }
                    }
                }
                InstallHelperUtils.WriteLine(sw, "DeleteObsoleteRules Finished");
            }
            catch (Exception err)
            {
                if (issues != null)
                {
                    issues.Add(new UpgradeHelper.MigrationReadiness.MigrationIssueInfo("Delete obsolete rule(s)", "Failed deleting obsolete rule(s)"));
                }
                InstallHelperUtils.WriteLine(sw, "Failed deleteing obsolete rules. ", err);
            }
        }

        /// <summary>
        /// Clears SRL_Data after the converted documents have been stored, so the old-format XML no
        /// longer remains on the row.
        /// </summary>
        private static void DeleteObsoleteRuleData(StreamWriter sw, DbConnection connection, DbTransaction tran, int ruleId)
        {
            InstallHelperUtils.WriteLine(sw, string.Format("Deleting obsolete SRL_Data for rule {0}", ruleId.ToString()));
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = "update SensorRule_SRL set SRL_Data = NULL where SRL_ID = " + ruleId;
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();
            }
        }

        public static void AddParametersToRuleInsertUpdateCommand(DbCommand cmd, RuleData data)
        {
            DbParameter param = cmd.CreateParameter();
            param.ParameterName = "@SRL_StringAlgorithmId";
            param.DbType = DbType.String;
            // The algorithm and rule ids travel as strings, not as Guid-typed parameters.
            param.Value = data.AlgorithemId.ToString();
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);


            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_Name";
            param.DbType = DbType.String;
            param.Value = data.Name;
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_Description";
            param.DbType = DbType.String;
            param.Value = data.Description;
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_IsActive";
            param.DbType = DbType.Int32;
            param.Value = data.IsActive ? 1 : 0;
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            // The four object-id parameters are always DBNull. The procedures receive the document
            // contents through the four ...ObjectData parameters instead.
            param.ParameterName = "@SRL_FilterObjectId";
            param.DbType = DbType.Int32;
            param.Value = DBNull.Value;
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_SensorObjectId";
            param.DbType = DbType.Int32;
            param.Value = DBNull.Value;
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_ToleranceObjectId";
            param.DbType = DbType.Int32;
            param.Value = DBNull.Value;
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_StatisticsObjectId";
            param.DbType = DbType.Int32;
            param.Value = DBNull.Value;
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_FilterObjectData";
            param.DbType = DbType.String;
            // Each document is stored as UTF-8 bytes in Base64. Example: "<a/>" gives bytes 3C 61
            // 2F 3E, which encode as "PGEvPg==". A trailing NUL added during conversion is encoded
            // as well, and a null document becomes DBNull.
            if (data.FilterData != null)
            {
                string filterB64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(data.FilterData));
                param.Value = filterB64;
            }
            else
            {
                param.Value = DBNull.Value;
            }
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_SensorObjectData";
            param.DbType = DbType.String;
            if (data.SensoreData != null)
            {
                string spatialB64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(data.SensoreData));
                param.Value = spatialB64;
            }
            else
            {
                param.Value = DBNull.Value;
            }
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_ToleranceObjectData";
            param.DbType = DbType.String;
            if (data.ToleranceData != null)
            {
                string toleranceB64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(data.ToleranceData));
                param.Value = toleranceB64;
            }
            else
            {
                param.Value = DBNull.Value;
            }
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_StatisticsObjectData";
            param.DbType = DbType.String;
            if (data.StatisticsData != null)
            {
                string statisticsB64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(data.StatisticsData));
                param.Value = statisticsB64;
            }
            else
            {
                param.Value = DBNull.Value;
            }
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            // The default is DBNull, replaced by the rule's own calibration when it has one.
            // InsertRule can override it afterwards by parameter name.
            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_CalibrationId";
            param.DbType = DbType.Int32;
            param.Value = DBNull.Value;
            if (data.CalibrationId != null)
            {
                param.Value = (int)data.CalibrationId;
            }
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_RuleSubType";
            param.DbType = DbType.String;
            param.Value = data.SubType;
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_StringRuleGUID";
            param.DbType = DbType.String;
            param.Value = data.RuleGuid.ToString();
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);

            param = cmd.CreateParameter();
            param.ParameterName = "@SRL_ExternalId";
            param.DbType = DbType.String;
            param.Value = DBNull.Value;
            // Both branches overwrite the initial DBNull, so this parameter is never null. A null
            // or blank external id is sent as an empty string.
            if (!string.IsNullOrWhiteSpace(data.ExternalId))
            {
                param.Value = data.ExternalId;
            }
            else { param.Value = string.Empty; }
            param.Direction = ParameterDirection.Input;
            cmd.Parameters.Add(param);
        }

        private static void UpdateRule(StreamWriter sw, RuleData data, DbConnection connection, DbTransaction transaction)
        {
            InstallHelperUtils.WriteLine(sw, string.Format("Updating rule {0} - {1}", data.Name, data.SubType));
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.Transaction = transaction;
                cmd.CommandText = "UPDATE_SensorRule_SRL";
                cmd.CommandType = CommandType.StoredProcedure;
                DbParameter param = cmd.CreateParameter();
                param.ParameterName = "@SRL_Id";
                param.DbType = DbType.Int32;
                param.Value = data.RuleId;
                param.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(param);

                AddParametersToRuleInsertUpdateCommand(cmd, data);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same as the full overload with a schedule link added.
        /// </summary>
        public static int InsertRule(StreamWriter sw, RuleData data, DbConnection connection, DbTransaction transaction, int falconSensorId, SensorIdType sensorId, int? calibrationId)
        {
            return InsertRule(sw, data, connection, transaction, falconSensorId, sensorId, calibrationId, true);
        }

        /// <summary>
        /// Builds one batch that inserts the rule through INSERT_SensorRule_SRL, links it to
        /// falconSensorId with sensorId's type, optionally links schedule 1, adds a default event
        /// action and selects the new id. Returns that id, or -1 after logging any exception.
        /// </summary>
        public static int InsertRule(StreamWriter sw, RuleData data, DbConnection connection, DbTransaction transaction, int falconSensorId, SensorIdType sensorId, int? calibrationId, bool withSchedule)
        {
            int newRuleId = -1;
            try
            {
                InstallHelperUtils.WriteLine(sw, string.Format("Inserting rule {0}", data.Name));
                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.Transaction = transaction;
                    cmd.CommandType = CommandType.Text;
                    // With XACT_ABORT on, a runtime error aborts the batch's transaction instead
                    // of continuing with later statements. NOCOUNT suppresses the row-count
                    // messages from the inserts.
                    cmd.CommandText = "set xact_abort on; BEGIN TRAN; SET NOCOUNT ON; DECLARE @SRL_Id INT; ";
                    // OleDb needs positional markers, which are filled in parameter order. Other
                    // providers bind the same parameters by name.
                    if (connection is OleDbConnection)
                    {
                        cmd.CommandText += "EXEC @SRL_Id = INSERT_SensorRule_SRL ?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,? ";
                    }
                    else
                    {
                        cmd.CommandText += "EXEC @SRL_Id = INSERT_SensorRule_SRL @SRL_StringAlgorithmId,@SRL_Name,@SRL_Description,@SRL_IsActive,@SRL_FilterObjectId,@SRL_SensorObjectId,@SRL_ToleranceObjectId,@SRL_StatisticsObjectId,@SRL_FilterObjectData,@SRL_SensorObjectData,@SRL_ToleranceObjectData,@SRL_StatisticsObjectData,@SRL_CalibrationId,@SRL_RuleSubType,@SRL_StringRuleGUID,@SRL_ExternalId,@SRL_UseEventEngine ";
                    }

                    cmd.CommandText += "INSERT INTO SensorToRule_SER(SER_SensorId,SER_SensorType,SER_RuleId) Values (" + falconSensorId + "," + ((int)sensorId.SensorType) + ",@SRL_Id) ";

                    if (withSchedule)
                    {
                        // This is the same schedule id and entity type 7 pair that
                        // UpdateIgnoreActivityMasksSchedules inserts.
                        cmd.CommandText += "insert into Schedules2Entities_S2N (S2E_ScheduleId, S2E_EntityId, S2E_EntityType) values (1, @SRL_Id, 7); ";
                    }

                    // alterParams supplies, in order, EVA_ActionType, EVA_DigitalSensorOutputId,
                    // EVA_ActivatedRuleId, EVA_Activate, EVA_Duration and EVA_Data after @EVA_Id.
                    // The default is 1,0,0,1,300,7. VQMRuleGuid changes only the data value to 0,
                    // and ViTrack_SelfLock uses Activate 0, Duration 0, Data 1.
                    if (data.RuleGuid != VirtualTourRule)
                    {
                        string alterParams = ",1,0,0,1,300,7";
                        if (data.RuleGuid == VQMRuleGuid)
                        {
                            alterParams = ",1,0,0,1,300,0";
                        }
                        else if (data.RuleGuid == ViTrack_SelfLock)
                        {
                            alterParams = ",1,0,0,0,0,1";
                        }

                        // The action id comes from the GENERATE_IDENTITY procedure, and the action
                        // is then linked to the new rule through RuleEvent_REV.
                        cmd.CommandText += "DECLARE @EVA_Id INT; " +
                            "EXEC @EVA_Id = GENERATE_IDENTITY N'EventAction_EVA'; " +
                            "INSERT INTO EventAction_EVA(EVA_Id,EVA_ActionType,EVA_DigitalSensorOutputId,EVA_ActivatedRuleId,EVA_Activate,EVA_Duration,EVA_Data) VALUES(@EVA_Id" + alterParams + "); " +
                            "INSERT INTO RuleEvent_REV(REV_RuleId,REV_EventActionId) VALUES(@SRL_Id,@EVA_Id); ";
                    }


                    // The final SELECT is the value ExecuteScalar returns. The COMMIT closes the
                    // BEGIN TRAN opened at the start of the batch.
                    cmd.CommandText += "SELECT @SRL_Id as N'SRL_Id'; SET NOCOUNT OFF; COMMIT TRAN;";

                    AddParametersToRuleInsertUpdateCommand(cmd, data);
                    DbParameter useEventEngineParam = cmd.CreateParameter();
                    useEventEngineParam.ParameterName = "@SRL_UseEventEngine";
                    useEventEngineParam.DbType = DbType.Int32;
                    // MR and NMR rules get 0 and all others get 1, matching what
                    // DisableMrNmrRulesUseEventEngine enforces on existing rows.
                    if (data.RuleGuid == MR_Rule || data.RuleGuid == NMR_Rule)
                    {
                        useEventEngineParam.Value = 0;
                    }
                    else
                    {
                        useEventEngineParam.Value = 1;
                    }
                    useEventEngineParam.Direction = ParameterDirection.Input;
                    cmd.Parameters.Add(useEventEngineParam);

                    // A supplied calibration id replaces the value
                    // AddParametersToRuleInsertUpdateCommand took from the rule data.
                    if (calibrationId != null)
                    {
                        cmd.Parameters["@SRL_CalibrationId"].Value = (int)calibrationId;
                    }
                    newRuleId = (int)cmd.ExecuteScalar();
                }

                InstallHelperUtils.WriteLine(sw, string.Format("Finished inserting rule {0}. New rule Id {1}", data.Name, newRuleId));
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, string.Format("Failed inserting rule {0}", data.Name));
                InstallHelperUtils.WriteLine(sw, err.ToString());
            }
            return newRuleId;
        }
        #endregion

        #region Convert rules
        /// <summary>
        /// Returns video sensors from tree type 1 (grouped, so each appears once), then every PTZ
        /// preset, then digital inputs from tree type 2 if requested. A query that returns no table
        /// is skipped. Any exception logs, sets ruleError and returns null.
        /// </summary>
        private static IEnumerable<SensorIdType> GetSensorIds(StreamWriter sw, string instance, string user, string password, string dbName, bool withDigitalInput, out bool ruleError)
        {
            try
            {
                InstallHelperUtils.WriteLine(sw, "Retrieving sensor Ids");
                string query = "SELECT VIS_Id,SensorType_TRE " +
                                "  FROM VideoSensor_VIS " +
                                "  JOIN TreeChain_TRE ON TreeChain_TRE.SensorId_TRE = VIS_Id " +
                                "  WHERE TreeChain_TRE.SensorType_TRE = 1 " +
                                "  GROUP BY VIS_Id,SensorType_TRE ";


                DataTable dt =  InstallHelperDBUtils.FillTable(sw, query, instance, user, password, dbName);
                IEnumerable<SensorIdType> sensors = null;
                if (dt != null)
                {
                    // The LINQ projections are deferred, but Count and AddRange enumerate them
                    // inside the try, so cast errors still reach the catch.
                    sensors = from r in dt.Rows.Cast<DataRow>()
                              select new SensorIdType { Id = (int)r["VIS_Id"], SensorType = (SensoreType)(int)r["SensorType_TRE"] };

                    InstallHelperUtils.WriteLine(sw, string.Format("Found {0} sensors ids", sensors.Count()));
                }

                IEnumerable<SensorIdType> digitalSensors = null;
                if (withDigitalInput)
                {
                    query = " SELECT Sensorid_TRE, SensorType_TRE " +
                            " FROM TreeChain_TRE " +
                            " JOIN DigitalSensor_DIS ON TreeChain_TRE.SensorId_TRE = DigitalSensor_DIS.DIS_Id " +
                            " AND TreeChain_TRE.SensorType_TRE = 2 ";

                    dt = InstallHelperDBUtils.FillTable(sw, query, instance, user, password, dbName);

                    if (dt != null)
                    {
                        digitalSensors = from r in dt.Rows.Cast<DataRow>()
                                         select new SensorIdType { Id = (int)r["Sensorid_TRE"], SensorType = (SensoreType)(int)r["SensorType_TRE"] };
                    }
                }

                InstallHelperUtils.WriteLine(sw, "Retrieving PTZ preset Ids");
                // Presets are read without the tree chain join, so every preset row becomes a
                // sensor of type PTZPreset.
                query = "select PPS_PresetId from PTZPresets_PPS";
                dt = InstallHelperDBUtils.FillTable(sw, query, instance, user, password, dbName);
                IEnumerable<SensorIdType> presets = null;

                if (dt != null)
                {
                    presets = from r in dt.Rows.Cast<DataRow>()
                              select new SensorIdType { Id = (int)r["PPS_PresetId"], SensorType = SensoreType.PTZPreset };

                    InstallHelperUtils.WriteLine(sw, string.Format("Found {0} PTZ preset ids", presets.Count()));
                }

                List<SensorIdType> results = new List<SensorIdType>();
                if (sensors != null)
                {
                    results.AddRange(sensors);
                }
                if (presets != null)
                {
                    results.AddRange(presets);
                }
                if (digitalSensors != null)
                {
                    results.AddRange(digitalSensors);
                }

                // Success is reported even when one of the queries returned no table.
                ruleError = false;
                return results;
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, "Failed Retrieving sensor Ids", err);
                ruleError = true;
            }
            return null;
        }

        /// <summary>
        /// Loads the rules linked to one sensor, matched by both id and type, and adds each
        /// converted RuleData to that sensor's list. Rows that GetRuleData could not convert come
        /// back as null and are skipped, with the failure only logged. ruleError is true only when
        /// the query itself throws.
        /// </summary>
        private static void ConvertSensorRules(StreamWriter sw, SensorIdType sensorIdType, string instance, string user, string password, string dbName,
            Dictionary<SensorIdType, List<RuleData>> sensorRulesDictionary, List<RuleTemplateRule> ruleTemplates, bool withDepricated, IEnumerable<Tuple<int, int>> presetIdMapping, out bool ruleError)
        {
            InstallHelperUtils.WriteLine(sw, string.Format("Retrieving sensor rules data for sensor {0}", sensorIdType.Id.ToString()));
            DataTable dt = null;
            try
            {
                string sensorRulesQuery = SelectRulesQuery + 
                                              " WHERE " + 
                                              " SER_SensorId = " + sensorIdType.Id.ToString() +
                                              " And SER_SensorType = " + ((int)sensorIdType.SensorType).ToString();

                dt = InstallHelperDBUtils.FillTable(sw, sensorRulesQuery, instance, user, password, dbName);
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, string.Format("failed Retrieving rules for sensor {0}", sensorIdType.Id), err);
                ruleError = true;
                return;
            }

            if (dt != null)
            {
                InstallHelperUtils.WriteLine(sw, string.Format("Found {0} rules", dt.Rows.Count.ToString()));

                foreach (DataRow dbData in dt.Rows)
                {
                    RuleData ruleData = GetRuleData(sw, dbData, sensorIdType, ruleTemplates, presetIdMapping);
                    // The non-short-circuit | still gives a plain OR. Example: a deprecated rule
                    // with withDepricated false gives false | false, so the rule is skipped.
                    if (ruleData != null && (!ruleData.Depricated | withDepricated))
                    {
                        sensorRulesDictionary[sensorIdType].Add(ruleData);
                        // A null template list means no-conversion mode, so nothing is reported as
                        // converted.
                        if (ruleTemplates != null)
                        {
                            InstallHelperUtils.WriteLine(sw, string.Format("Converted rule {0} - {1}", ruleData.Name, ruleData.SubType));
                        }
                    }
                }
            }

            ruleError = false;
        }

        /// <summary>
        /// Builds a RuleData from one SelectRulesQuery row. It flags deprecated rules, converts the
        /// XML when templates are present, maps PTZ ids to their base ids, copies site and sensor
        /// data, and derives counting and mask data. Any exception is logged and gives null, which
        /// drops the rule.
        /// </summary>
        private static RuleData GetRuleData(StreamWriter sw, DataRow row, SensorIdType sensorIdType, List<RuleTemplateRule> ruleTemplates, IEnumerable<Tuple<int, int>> presetIdMapping)
        {
            try
            {
                bool isDepricatedViWizRule = false;
                Guid origianlRuleGuid = System.Guid.Parse(row["SRL_RuleGUID"].ToString().Trim());
                // Rules in the deprecated set are still returned, marked Depricated, but their XML
                // is never converted. The caller decides whether to keep them.
                if (origianlRuleGuid == ViTrack_3DMasking ||
                    origianlRuleGuid == ViTrack_Rule || 
                    origianlRuleGuid == Traffic_Obstcle_Rule || 
                    origianlRuleGuid == WaterVessel_Rule ||
                    origianlRuleGuid == DigitalInput_Rule ||
                    origianlRuleGuid == Stickiness_Rule)
                {
                    if (origianlRuleGuid == ViTrack_3DMasking)
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("ViTrack 3D masking rule found on sensor {0}", sensorIdType.Id));
                    }
                    else if (origianlRuleGuid == ViTrack_Rule)
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("ViTrack rule found on sensor {0}", sensorIdType.Id));
                    }
                    else if (origianlRuleGuid == WaterVessel_Rule)
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("Water vessel rule found on sensor {0}", sensorIdType.Id));
                    }
                    else if (origianlRuleGuid == Traffic_Obstcle_Rule)
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("Traffic obstcle rule found on sensor {0}", sensorIdType.Id));
                    }
                    else if (origianlRuleGuid == DigitalInput_Rule)
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("Digital input rule found on sensor {0}", sensorIdType.Id));
                    }
                    else if (origianlRuleGuid == Stickiness_Rule)
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("Measure stickiness rule found on sensor {0}", sensorIdType.Id));
                    }
                    isDepricatedViWizRule = true;
                }

                RuleTypeEnum ruleType = ConvertDetectorGuidToDetectorType((Guid)row["SRL_AlgorithmId"], origianlRuleGuid);


                string originalData = string.Empty;
                string spatialDataStr = null;
                string filterDataStr = null;
                string toleranceDataStr = null;
                string statisticsDataStr = null;

                string ruleName = row["SRL_Name"].ToString().Trim();
                // The stored payload is decoded as ASCII into originalData, which stays empty when
                // the column is null.
                if (row["SRL_Data"] != null && row["SRL_Data"] != DBNull.Value)
                {
                    byte[] rule = (byte[])row["SRL_Data"];
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    originalData = encoding.GetString(rule);
                }

                // Conversion needs a non-deprecated rule and templates. Templates are non-null
                // only on GetSensorsConvertedRules' path after the native converter was
                // initialized.
                if (row["SRL_Data"] != null && !isDepricatedViWizRule && ruleTemplates != null)
                {
                    InstallHelperUtils.WriteLine(sw, string.Format("Converting rule {0}", ruleName));
                    if (origianlRuleGuid == MR_Rule || origianlRuleGuid == NMR_Rule)
                    {
                        //We are using Sensor/Filter Rule types MR/NMR as string templates and not as .NET RuleType classes
                        //so we are using the data as is
                        ConvertVMRNMRrules(origianlRuleGuid, out spatialDataStr, out filterDataStr, out toleranceDataStr, out statisticsDataStr);
                    }
                    else 
                    {
                       // Preset renumbering applies only to VirtualTourRule and only when the
                       // caller supplied a mapping.
                       if (presetIdMapping != null && origianlRuleGuid == VirtualTourRule)
                       {
                           originalData = ApplyPresetMapping(originalData, presetIdMapping);
                       }
                        ConvertRule(sw, (int)ruleType, originalData, origianlRuleGuid, ruleTemplates, ruleName, out spatialDataStr, out filterDataStr, out toleranceDataStr, out statisticsDataStr);
                    }

                    // A VQM detector keeps only its filter document. The other three become null
                    // and are written as DBNull.
                    if (ruleType == RuleTypeEnum.DetectorTypeVqm)
                    {
                        spatialDataStr = null;
                        toleranceDataStr = null;
                        statisticsDataStr = null;
                    }
                }

                // The algorithm id is normalized after detection, so a PTZ algorithm still selects
                // its detector type above while being stored under the non-PTZ id.
                Guid algorithemId = Guid.Parse(row["SRL_AlgorithmId"].ToString().Trim());
                algorithemId = GetAlgorithemId(algorithemId);

                RuleData ruleData = new RuleData();
                FillSensorData(row, ruleData, sensorIdType);
                ruleData.RuleId = (int)row["SRL_Id"];
                if (origianlRuleGuid == VQMPTZRuleGuid)
                {
                    ruleData.Name = "VQM";
                }
                else
                    ruleData.Name = ruleName;
                ruleData.Description = row["SRL_Description"].ToString().Trim();
                ruleData.IsActive = ((int)row["SRL_IsActive"]) == 1;
                ruleData.SensoreData = spatialDataStr;
                ruleData.FilterData = filterDataStr;
                ruleData.ToleranceData = toleranceDataStr;
                ruleData.StatisticsData= statisticsDataStr;
                ruleData.AlgorithemId = algorithemId;
                ruleData.SubType = row["SRL_RuleSubType"].ToString().Trim();
                ruleData.ExternalId = row["SRL_ExternalId"].ToString().Trim();
                // Later checks, such as the MR_Rule test in UpdateSensorRules, compare against
                // this mapped id, not the original.
                ruleData.RuleGuid = GetRuleGuid(origianlRuleGuid);
                ruleData.Depricated = isDepricatedViWizRule;
                ruleData.GuidDescription = row["GRD_Rule"].ToString().Trim();
                ruleData.RuleScheduleCount = (int)row["RuleScheduleCount"];
                ruleData.OriginalData = originalData;

                if (row["SRL_CalibrationId"] == null || row["SRL_CalibrationId"] == DBNull.Value)
                    ruleData.CalibrationId = null;
                else
                    ruleData.CalibrationId = (int)row["SRL_CalibrationId"];

                // set counting data
                bool useTimeForReset = false;
                int countingIntervalMinutes = 0;
                // Example: UseTimeForReset="true" and ResetTimeMinutes="15" give IsCountingRule
                // true, CountingEvents false and CountingInterval 15. With UseTimeForReset false,
                // CountingEvents is true and the interval is left unset.
                if (!string.IsNullOrEmpty(originalData) && IsCountingRule(originalData, out useTimeForReset, out countingIntervalMinutes))
                {
                    ruleData.IsCountingRule = true;
                    ruleData.CountingEvents = !useTimeForReset;
                    if (useTimeForReset)
                    {
                        ruleData.CountingInterval = countingIntervalMinutes;
                    }
                }

                // Mask data is derived from the original XML, so rules without SRL_Data get
                // neither a companion mask rule nor mask flags.
                if (!string.IsNullOrEmpty(ruleData.OriginalData))
                {
                    SetIgnoreActivityMaskData(ruleData);
                    UpdateRuleMasksData(ruleData);
                }

                return ruleData;
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, "Failed converting rule", err);
            }
            return null;
        }

        /// <summary>
        /// Rewrites the systemID attribute on every no-namespace Preset element. Each value is
        /// replaced by the Item2 of the first mapping whose Item1 equals it. Example: mapping (12,
        /// 40) turns systemID="12" into "40". Values that are not numeric, or that have no mapping,
        /// are left as they are.
        /// </summary>
        private static string ApplyPresetMapping(string source, IEnumerable<Tuple<int, int>> presetIdMapping)
        {
            XDocument doc = XDocument.Parse(source);
            foreach (XElement el in doc.Descendants("Preset"))
            {
                IEnumerable<XAttribute> attrbutes = el.Attributes();
                if (attrbutes != null && attrbutes.Any())
                {
                    foreach (XAttribute atr in attrbutes)
                    {
                        if (atr.Name == "systemID")
                        {
                            foreach (Tuple<int, int> mapping in presetIdMapping)
                            {
                                int attrInt;
                                if (int.TryParse(atr.Value, out attrInt) && mapping.Item1 == attrInt)
                                {
                                    atr.Value = mapping.Item2.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            string updatedRule = string.Empty;
            // A plain StringWriter would make XDocument.Save declare utf-16. This writer reports
            // UTF-8, so the saved declaration says utf-8.
            using (StringWriter sw = new Utf8StringWriter())
            {
                doc.Save(sw, SaveOptions.None);
                updatedRule = sw.ToString();
            }
            return updatedRule;
        }

        /// <summary>
        /// Maps the VMD and VQM PTZ algorithm ids to their non-PTZ ids. Any other id is returned
        /// unchanged.
        /// </summary>
        private static Guid GetAlgorithemId(Guid source)
        {
            if (source == VMDPTZRuleType)
                return VMDRuleType;
            if (source == VQMPTZRuleType)
                return VQMRuleType;
            
            return source;
        }

        /// <summary>
        /// Returns true whenever an ObjectCounterRule element exists. Settings are read from its
        /// first Counting descendant; if that element is missing, First throws and GetRuleData
        /// drops the rule. Attribute names match case-insensitively, and values that fail to parse
        /// leave false and 0.
        /// </summary>
        private static bool IsCountingRule(string data, out bool useTimeForReset, out int countingIntervalMinutes)
        {
            useTimeForReset = false;
            countingIntervalMinutes = 0;
            IEnumerable<XElement> counterRuleElements = XDocument.Parse(data).Descendants("ObjectCounterRule");
            if (counterRuleElements == null || !counterRuleElements.Any())
                return false;
            IEnumerable<XAttribute> atrrs = counterRuleElements.First().Descendants("Counting").First().Attributes();
            if (atrrs != null && atrrs.Any())
            {
                foreach (XAttribute atr in atrrs)
                {
                    string attrName = atr.Name.LocalName.ToLower();
                    if (attrName == "UseTimeForReset".ToLower())
                    {
                        bool.TryParse(atr.Value, out useTimeForReset);
                    }
                    else if (attrName == "ResetTimeMinutes".ToLower())
                    {
                        int.TryParse(atr.Value, out countingIntervalMinutes);
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Copies site, outpost and sensor fields from a SelectRulesQuery row. When sensorIdType is
        /// null, the id and type come from the row's SensorId and SensorType columns instead. The
        /// active flags are set only when their column is not null. SensorName takes the coalesced
        /// VIS_NAME, and PresetName stays empty for rows without a preset.
        /// </summary>
        public static void FillSensorData(DataRow row, SensorData data, SensorIdType? sensorIdType)
        {
            data.SiteId = (int)row["SIT_Id"];
            data.SiteName = row["SIT_Name"].ToString().Trim();
            if (sensorIdType != null)
            {
                data.SensorId = sensorIdType.Value.Id;
                data.SensorType = sensorIdType.Value.SensorType;
            }
            else
            {
                data.SensorId = (int)row["SensorId"];
                data.SensorType = (SensoreType)(int)row["SensorType"];
            }
            data.AgentId = (int)row["VOP_Id"];
            data.AgentDeviceName = row["VOP_DeviceName"].ToString().Trim();
            data.AgentDeviceManufacturerName = row["VOP_DeviceManufacturerName"].ToString().Trim();
            data.AgentDeviceFirmware = row["VOP_DeviceFirmware"].ToString().Trim();
            data.AgentVersion = row["VOP_AgentVersion"].ToString().Trim();
            data.IsVap = int.Parse(row["VOP_IsVAP"].ToString().Trim()) == 1;
            data.AgentHost = row["VOP_Host"].ToString().Trim();


            if (row["VideoSensorIsActive"] != null && row["VideoSensorIsActive"] != DBNull.Value)
            {
                data.VideoSensorActive = (int)row["VideoSensorIsActive"] == 1;
            }

            if (row["PTZIsActive"] != null && row["PTZIsActive"] != DBNull.Value)
            {
                data.PTZActive = (int)row["PTZIsActive"] == 1;
            }
            if (row["DIS_IsActive"] != null && row["DIS_IsActive"] != DBNull.Value)
            {
                data.DigitalInputActive = (int)row["DIS_IsActive"] == 1;
            }

            data.SensorName = string.Empty;
            data.PresetName = string.Empty;
            data.SensorName = row["VIS_Name"].ToString().Trim();
            if (row["PPS_Name"] != null && row["PPS_Name"] != DBNull.Value)
            {
                data.PresetName = row["PPS_Name"].ToString().Trim();
            }
        }

        /// <summary>
        /// Builds a companion rule from the block zones of the original XML. It copies site, sensor
        /// and calibration from the source rule and takes filter, statistics and tolerance from
        /// embedded resources. The result is attached as IgnoreActivityMaskData, which
        /// UpdateSensorRules may insert.
        /// </summary>
        private static void SetIgnoreActivityMaskData(RuleData ruleData)
        {

            List<PointF[]> firstRuleMaskPoints = null;
            if (ruleData.OriginalData != null && RuleHasMask(ruleData.OriginalData, out firstRuleMaskPoints))
            {
                RuleData ignoreActivityMaskData = new RuleData() { Name = "Ignore Activity Mask",
                    Description = string.Format("{0}-{1}-Mask", ruleData.SiteName, ruleData.SensorName),
                    IsActive = true,
                    AlgorithemId = IgnoreActivityMaskAlgorithemGuid,
                    SubType = "Masking",
                    ExternalId = string.Empty,
                    RuleGuid = IgnoreActivityMaskRuleGuid,
                    Depricated = false,
                    SiteId = ruleData.SiteId,
                    SiteName = ruleData.SiteName,
                    SensorId = ruleData.SensorId,
                    SensorType = ruleData.SensorType,
                    CalibrationId = ruleData.CalibrationId,
                    SensoreData = GetMaskSensorData(ruleData.OriginalData, firstRuleMaskPoints),
                    FilterData = GetStringDataFromResource("UpgradeHelper.MetaDataRulesXmls.IgnoreActivityMask_Filter.xml"),
                    StatisticsData = GetStringDataFromResource("UpgradeHelper.MetaDataRulesXmls.IgnoreActivityMask_Statistics.xml"),
                    ToleranceData = GetStringDataFromResource("UpgradeHelper.MetaDataRulesXmls.IgnoreActivityMask_Tolerance.xml")
                };

                ruleData.IgnoreActivityMaskData = ignoreActivityMaskData;
            }
        }

        /// <summary>
        /// NUL characters are trimmed from both ends before parsing. A zone counts as a block zone
        /// only if its first attribute is named type and has the value block, in any case. Only its
        /// first Polygon is read, and points that fail to parse are skipped. Example: one block
        /// zone with four points gives a list with one four-point array.
        /// </summary>
        private static bool RuleHasMask(string originalData, out List<PointF[]> firstRuleMaskPoints)
        {
            firstRuleMaskPoints = null;

            IEnumerable<XElement> zones = XDocument.Parse(originalData.Trim(new char[] { Char.ConvertFromUtf32(0x00)[0] })).Descendants("Zone");
            if (zones == null || !zones.Any())
                return false;

            firstRuleMaskPoints = new List<PointF[]>();
            foreach (XElement zoneTag in zones)
            {
                IEnumerable<XAttribute> zoneTypes = zoneTag.Attributes();
                if (zoneTypes != null && zoneTypes.Any() && zoneTypes.First().Name.LocalName.ToLower() == "type" && zoneTypes.First().Value.ToLower() == "block")
                {
                    IEnumerable<XElement> polygons = zoneTag.Descendants("Polygon");
                    if (polygons != null && polygons.Any())
                    {
                        IEnumerable<XElement> points = polygons.First().Descendants("Point");
                        if (points != null && points.Any())
                        {
                            List<PointF> pointsList = new List<PointF>();
                            foreach (XElement point in points)
                            {
                                float x, y;
                                if (float.TryParse(point.Attribute("X").Value, out x) && float.TryParse(point.Attribute("Y").Value, out y))
                                {
                                    pointsList.Add(new PointF(x, y));
                                }
                            }
                            firstRuleMaskPoints.Add(pointsList.ToArray());
                        }
                    }
                }
            }

            return firstRuleMaskPoints.Any();
        }

        /// <summary>
        /// Starts from the embedded sensor template and appends one Zones element per polygon, each
        /// with type ZoneType-AOI, a closed Polygon and one Points element per vertex. The
        /// originalData argument does not affect the output.
        /// </summary>
        private static string GetMaskSensorData(string originalData, List<PointF[]> maskPoints)
        {
            XDocument doc = XDocument.Parse(GetStringDataFromResource("UpgradeHelper.MetaDataRulesXmls.IgnoreActivityMask_Sensor.xml"));
            XNamespace ns = "urn:ViGateway";
            foreach(PointF[] points in maskPoints)
            {
                XElement zoneType   = new XElement(ns + "Zones");
                XElement zoneValue  = new XElement(ns + "Type", "ZoneType-AOI");
                zoneType.Add(zoneValue);
                XElement polygon    = new XElement(ns + "Polygon");
                polygon.Add(new XElement(ns + "Closed", "true"));

                for (int i = 0; i < points.Length; i++)
                {
                    XElement sensorPoint    = new XElement(ns + "Points");
                    // LINQ to XML formats the float values with XmlConvert, so the output does not
                    // depend on the current culture.
                    sensorPoint.Add(new XElement(ns + "X", points[i].X));
                    sensorPoint.Add(new XElement(ns + "Y", points[i].Y));
                    polygon.Add(sensorPoint);
                }
                zoneType.Add(polygon);
                doc.Root.Add(zoneType);
            }
            string updatedRule = string.Empty;
            using (StringWriter sw = new Utf8StringWriter())
            {
                doc.Save(sw, SaveOptions.None);
                updatedRule = sw.ToString();
            }
            return updatedRule;
        }

        /// <summary>
        /// Reads the whole embedded resource as text. A wrong resource name yields a null stream,
        /// and constructing the StreamReader then throws.
        /// </summary>
        private static string GetStringDataFromResource(string resourceName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// MR and NMR differ only in the filter resource. Any guid other than MR_Rule gets the NMR
        /// filter, and all of them share the MR sensor, tolerance and statistics resources.
        /// </summary>
        private static void ConvertVMRNMRrules(Guid ruleGuid, out string spatialData, out string filterData, out string toleranceData, out string statisticsData)
        {
            if (ruleGuid == MR_Rule)
            {
                #region Handle MR rule (Searchin in a filmed area PTZ)
                filterData = GetStringDataFromResource("UpgradeHelper.MetaDataRulesXmls.MR_Filter.xml");
                #endregion
            }
            else
            {
                #region Handle NMR rule change camera view based on installation
                filterData = GetStringDataFromResource("UpgradeHelper.MetaDataRulesXmls.NMR_Filter.xml");
                #endregion
            }

            spatialData = GetStringDataFromResource("UpgradeHelper.MetaDataRulesXmls.MR_Sensor.xml");

            #region MR Tolerance
            toleranceData = GetStringDataFromResource("UpgradeHelper.MetaDataRulesXmls.MR_Tolerance.xml");
            #endregion

            #region MR Statistics
            statisticsData = GetStringDataFromResource("UpgradeHelper.MetaDataRulesXmls.MR_Statistics.xml");
            #endregion
        }

        /// <summary>
        /// Maps the VQM PTZ rule id and the four VMD PTZ ids to their non-PTZ ids. Every other id
        /// is returned unchanged.
        /// </summary>
        private static Guid GetRuleGuid(Guid originalRuleGuid)
        {
            if (originalRuleGuid == VQMPTZRuleGuid)
            {
                return VQMRuleGuid;
            }

            if (originalRuleGuid == VMDPTZ_VehicleMovingArea)
            {
                return VMD_VehicleMovingArea;
            }
            if (originalRuleGuid == VMDPTZ_VehicleCrossingLine)
            {
                return VMD_VehicleCrossingLine;
            }
            if (originalRuleGuid == VMDPTZ_PersonMovingArea)
            {
                return VMD_PersonMovingArea;
            }
            if (originalRuleGuid == VMDPTZ_PersonCrossingLine)
            {
                return VMD_PersonCrossingLine;
            }
            return originalRuleGuid;
        }

        /// <summary>
        /// Overrides only the reported Encoding, so XML saved through this writer declares utf-8.
        /// The text itself is still held in a .NET string.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }

        /// <summary>
        /// Writes the input XML and each non-null output document to an Input_Output folder next to
        /// the running executable, named "{rule name}.{kind}.{timestamp}.xml" and opened in append
        /// mode. Characters matched by invalidXmlPattern are removed. An output that becomes empty
        /// still leaves an empty file, because the file is opened before the check. Errors are
        /// logged.
        /// </summary>
        private static void WriteOutputFiles(StreamWriter log, string input, RuleData ruleData)
        {
            try
            {
                FileInfo fi2 = new FileInfo(Process.GetCurrentProcess().MainModule.FileName);
                DirectoryInfo di =  new DirectoryInfo(Path.Combine(fi2.DirectoryName, "Input_Output"));
                if (!di.Exists)
                {
                    di.Create();
                }

                // hh is the 12-hour clock. Example: 14:05:09.1234567 gives "02050912345".
                string timeStamp = DateTime.Now.ToString("hhmmssfffff");
                string formatStr = "{0}.{1}." + timeStamp + ".xml";

                using (StreamWriter sw = new StreamWriter(Path.Combine(di.FullName, string.Format(formatStr, ruleData.Name, "Input")), true ))
                {
                    sw.Write(input);
                    sw.Flush();
                    sw.Close();
                }

                string invalidXmlPattern = @"[^\x09\x0A\x0D\x20-\xD7FF\xE000-\xFFFD\x10000-x10FFFF]";

                if (ruleData.SensoreData != null)
                {
                    using (StreamWriter sw = new StreamWriter(Path.Combine(di.FullName, string.Format(formatStr, ruleData.Name, "Spatial")), true, new UTF8Encoding(false)))
                    {
                        string str = Regex.Replace(ruleData.SensoreData, invalidXmlPattern, "");
                        if (str != string.Empty)
                        {
                            sw.Write(str);
                            sw.Flush();
                            sw.Close();
                        }
                    }
                }
                if (ruleData.FilterData != null)
                {
                    using (StreamWriter sw = new StreamWriter(Path.Combine(di.FullName, string.Format(formatStr, ruleData.Name, "Filter")), true, new UTF8Encoding(false)))
                    {
                        string str = Regex.Replace(ruleData.FilterData, invalidXmlPattern, "");
                        if (str != string.Empty)
                        {
                            sw.Write(str);
                            sw.Flush();
                            sw.Close();
                        }
                    }
                }
                if (ruleData.ToleranceData != null)
                {
                    using (StreamWriter sw = new StreamWriter(Path.Combine(di.FullName, string.Format(formatStr, ruleData.Name, "Tolerance")), true, new UTF8Encoding(false)))
                    {
                        string str = Regex.Replace(ruleData.ToleranceData, invalidXmlPattern, "");
                        if (str != string.Empty)
                        {
                            sw.Write(str);
                            sw.Flush();
                            sw.Close();
                        }
                    }

                }
                if (ruleData.StatisticsData != null)
                {
                    using (StreamWriter sw = new StreamWriter(Path.Combine(di.FullName, string.Format(formatStr, ruleData.Name, "Statistics")), true, new UTF8Encoding(false)))
                    {
                        string str = Regex.Replace(ruleData.StatisticsData, invalidXmlPattern, "");
                        if (str != string.Empty)
                        {
                            sw.Write(str);
                            sw.Flush();
                            sw.Close();
                        }
                    }
                }
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(log, string.Format("Exception while writing Rule {0} Data", ruleData.Name));
                InstallHelperUtils.WriteLine(log, err.ToString());
            }
        }

        /// <summary>
        /// Each output gets a 100000-byte buffer whose capacity is passed as the starting length.
        /// The rule XML length is its character count. The returned bytes are decoded with
        /// Encoding.Default, the system ANSI code page on .NET Framework. The filter document is
        /// then clamped to the template ranges, and the statistics intervals of four rule types are
        /// zeroed.
        /// </summary>
        private static void ConvertRule(StreamWriter sw, int detectorType, string ruleXml, Guid ruleGuid, List<RuleTemplateRule> ruleTemplates, string ruleName, out string spatialDataStr, out string filterDataStr, out string toleranceDataStr, out string statisticsDataStr)
        {
            byte[] spatialDataBuf = new byte[100000];
            byte[] filtersBuf = new byte[100000];
            byte[] toleranceBuf = new byte[100000];
            byte[] statisticsBuf = new byte[100000];
            int spatialDataLength = spatialDataBuf.Length;
            int filtersLength = filtersBuf.Length;
            int toleranceLength = toleranceBuf.Length;
            int statisticsLength = statisticsBuf.Length;
            RuleConvertor_ConvertRuleToNewRule(
                detectorType, ruleXml, ruleXml.Length,
                spatialDataBuf, ref spatialDataLength,
                filtersBuf, ref filtersLength,
                toleranceBuf, ref toleranceLength,
                statisticsBuf, ref statisticsLength);

            spatialDataStr = Encoding.Default.GetString(spatialDataBuf, 0, spatialDataLength);
            filterDataStr = Encoding.Default.GetString(filtersBuf, 0, filtersLength);
            toleranceDataStr = Encoding.Default.GetString(toleranceBuf, 0, toleranceLength);
            statisticsDataStr = Encoding.Default.GetString(statisticsBuf, 0, statisticsLength);
            FixRuleParametersValues(sw, ruleGuid, ruleTemplates, ruleName, ref filterDataStr);
            FixStatisticRuleParametersValues(sw, ruleGuid, ruleTemplates, ruleName, ref statisticsDataStr);
        }
  
        /// <summary>
        /// Looks up the rule's template, parses the filter XML with NULs trimmed, and clamps
        /// FloatParameters and MinMaxFilters values to the template ranges. The document is
        /// re-serialized only when a value was actually clamped. A missing template or any
        /// exception leaves dataStr unchanged.
        /// </summary>
        private static void FixRuleParametersValues(StreamWriter sw, Guid ruleGuid, List<RuleTemplateRule> ruleTemplates, string ruleName, ref string dataStr)
        {
            InstallHelperUtils.WriteLine(sw, string.Format("Validating rule min - max values for rule {0} ", ruleName));
            try
            {
                RuleTemplateRule ruleTemplate = GetRuleTemplateByRuleGuid(ruleGuid, ruleTemplates);
                if (ruleTemplate == null)
                {
                    InstallHelperUtils.WriteLine(sw, string.Format("Template  with id {0} for rule {1} not found.", ruleGuid, ruleName));
                    return;
                }
                InstallHelperUtils.WriteLine(sw, string.Format("Found rule template {0} - {1}.", ruleTemplate.AlgorithmGuid, ruleTemplate.Name));

                XDocument filterDataXml = XDocument.Parse(dataStr.Trim(new char[] { Char.ConvertFromUtf32(0x00)[0] }));
                bool hasChanges = false;
                if (ruleTemplate.Parameters != null && ruleTemplate.Parameters.Parameter != null)
                {
                    foreach (RuleTemplateRuleParametersParameter parameter in ruleTemplate.Parameters.Parameter)
                    {
                        ValidateParameterRange(sw, parameter, filterDataXml, ref hasChanges);
                    }
                }
                bool filtersChanged = false;
                if (ruleTemplate.Filters != null && ruleTemplate.Filters.MinMaxRanges != null)
                {
                    foreach (RuleTemplateRuleFiltersMinMaxRange filter in ruleTemplate.Filters.MinMaxRanges)
                    {
                        ValidateFilterRange(sw, filter, filterDataXml, ref filtersChanged);
                    }
                }
                if (hasChanges || filtersChanged)
                {
                    using (StringWriter stringWriter = new Utf8StringWriter())
                    {
                        filterDataXml.Save(stringWriter, SaveOptions.None);
                        // The NUL trimmed before parsing is added back at the end of the rewritten
                        // text.
                        dataStr = stringWriter.ToString() + Char.ConvertFromUtf32(0x00)[0];
                    }
                }
            }
            catch (Exception err)
            {
                InstallHelperUtils.WriteLine(sw, "Failed validating rule min - max values.");
                InstallHelperUtils.WriteLine(sw, err.ToString());
            }
        }
        
        /// <summary>
        /// Only Grouping, Stickiness, Crowding and SpeedAnalysis rules are touched. Every
        /// ReportingIntervalSeconds element in the urn namespace is set to "0", and the document is
        /// rewritten with a trailing NUL. Without such elements the string is left as it was.
        /// </summary>
        private static void FixStatisticRuleParametersValues(StreamWriter sw, Guid ruleGuid, List<RuleTemplateRule> ruleTemplates, string ruleName, ref string dataStr)
        {
            if (ruleGuid == Grouping_Rule || ruleGuid == Stickiness_Rule || ruleGuid == Crowding_Rule || ruleGuid == SpeedAnalysis_Rule)
            {
                InstallHelperUtils.WriteLine(sw, string.Format("Disabling generate statistics for rule {0} ", ruleName));
                try
                {
                    XDocument filterDataXml = XDocument.Parse(dataStr.Trim(new char[] { Char.ConvertFromUtf32(0x00)[0] }));
                    XNamespace ns = "urn:ViGateway";
                    IEnumerable<XElement> reportingItervalElements = filterDataXml.Descendants(ns + "ReportingIntervalSeconds");
                    if (reportingItervalElements == null || !reportingItervalElements.Any())
                        return;
                    foreach (XElement reportingItervalElement in reportingItervalElements)
                    {
                        reportingItervalElement.Value = "0";
                    }

                    using (StringWriter swTmp = new Utf8StringWriter())
                    {
                        filterDataXml.Save(swTmp, SaveOptions.None);
                        dataStr = swTmp.ToString() + Char.ConvertFromUtf32(0x00)[0];
                    }
                }
                catch (Exception err)
                {
                    InstallHelperUtils.WriteLine(sw, string.Format("failed disabling generate statistics for rule {0} ", ruleName));
                    InstallHelperUtils.WriteLine(sw, err.ToString());
                }
            }
        }

        /// <summary>
        /// Matches a FloatParameters element with exactly two descendants, Type and Value,
        /// comparing the parameter name lowercased with underscores turned into hyphens. Example: a
        /// parameter named Min_Speed matches Type "min-speed". Only the first matching element is
        /// clamped, and the loop stops there even if its Value does not parse.
        /// </summary>
        private static void ValidateParameterRange(StreamWriter sw, RuleTemplateRuleParametersParameter parameter, XDocument filterDataXml, ref bool hasChanges)
        {
            XNamespace ns = "urn:ViGateway";
            IEnumerable<XElement> floatParametersElements = filterDataXml.Descendants(ns + "FloatParameters");

            if (floatParametersElements != null && floatParametersElements.Any())
            {
                foreach (XElement ParameterValue in floatParametersElements.ToArray())
                {
                    XElement[] values = ParameterValue.Descendants().ToArray();

                    if (values.Length == 2 && values[0].Name.LocalName.ToLower() == "type" && values[0].Value.ToLower() == parameter.Name.ToLower().Replace('_', '-') && values[1] != null)
                    {
                        XElement valueElement = values[1];
                        float parameterValue;
                        if(valueElement != null && valueElement.Name.LocalName.ToLower() == "value" && float.TryParse(valueElement.Value, out parameterValue))
                        {
                            valueElement.Value = GevValueInRange(sw, parameterValue, parameter.Min, parameter.Max, parameter.Name, ref hasChanges);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Matches a MinMaxFilters element with exactly three descendants: Type, Min and Max. Min
        /// and Max are each clamped to their own template range. Example: a Min range of [0, 10]
        /// turns -2 into "0". Only the first matching element is processed.
        /// </summary>
        private static void ValidateFilterRange(StreamWriter sw, RuleTemplateRuleFiltersMinMaxRange filter, XDocument filterDataXml, ref bool hasChanges)
        {
            XNamespace ns = "urn:ViGateway";
            IEnumerable<XElement> minMaxFiltersElements = filterDataXml.Descendants(ns + "MinMaxFilters");

            if (minMaxFiltersElements != null && minMaxFiltersElements.Any())
            {
                foreach (XElement MinMaxFilter in minMaxFiltersElements.ToArray())
                {
                    XElement[] values = MinMaxFilter.Descendants().ToArray();

                    if (values.Length == 3 && values[0].Name.LocalName.ToLower() == "type" && values[0].Value.ToLower() == filter.Name.ToLower().Replace('_', '-') && values[1] != null && values[2] != null)
                    {
                        XElement minElement = values[1];
                        float parameterValue;
                        float filterValue;
                        if (minElement != null && minElement.Name.LocalName.ToLower() == "min" && float.TryParse(minElement.Value, out filterValue))
                        {
                            minElement.Value = GevValueInRange(sw, filterValue, filter.Min.MinValue, filter.Min.MaxValue, filter.Name + " min", ref hasChanges);
                        }
                        XElement maxElement = values[2];
                        if (maxElement != null && maxElement.Name.LocalName.ToLower() == "max" && float.TryParse(maxElement.Value, out parameterValue))
                        {
                            maxElement.Value = GevValueInRange(sw, parameterValue, filter.Max.MinValue, filter.Max.MaxValue, filter.Name + " max", ref hasChanges);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the upper bound first and returns the clamped value as text. Example: with min 1
        /// and max 50, a value of 80 returns "50" and 0.5 returns "1", both setting changed. A
        /// value already in range is reformatted without setting changed, so it is written back
        /// only if another value was clamped.
        /// </summary>
        private static string GevValueInRange(StreamWriter sw, float value, float min, float max, string name, ref bool changed)
        {
            string returnValue = value.ToString();
            InstallHelperUtils.WriteLine(sw, string.Format("Validating {0}. value = {1},  Min value = {2}, Max value = {3}", name, value, min, max));
            if (max < value)
            {
                returnValue = max.ToString();
                InstallHelperUtils.WriteLine(sw, string.Format("{0} Value changed from {1} to {2}", name, value, max));
                changed = true;
            }
            else if (min > value)
            {
                returnValue = min.ToString();
                InstallHelperUtils.WriteLine(sw, string.Format("{0} Value changed from {1} to {2}", name, value, min));
                changed = true;
            }
            else
            {
                InstallHelperUtils.WriteLine(sw, string.Format("{0} value is in range", name));
            }
            return returnValue;
        }

        /// <summary>
        /// Compares each template's Guid string, case-insensitively, with the id's hyphenated form
        /// and returns the first match. A template id written with braces would never match.
        /// </summary>
        private static RuleTemplateRule GetRuleTemplateByRuleGuid(Guid ruleGuid, List<RuleTemplateRule> ruleTemplates)
        {
            foreach (RuleTemplateRule ruleTemplate in ruleTemplates)
            {
                if (ruleTemplate.Guid.ToLower() == ruleGuid.ToString().ToLower())
                    return ruleTemplate;
            }
            return null;
        }

        /// <summary>
        /// VQM and VQM PTZ give Vqm. NMD gives AssetProtection or NonMotion depending on the rule
        /// id. NMR gives NonMotion, and the track, virtual-tour and asset-protection algorithms
        /// give their own types. Every other algorithm falls back to Motion.
        /// </summary>
        private static RuleTypeEnum ConvertDetectorGuidToDetectorType(Guid detectorType, Guid ruleGuid)
        { 
            if (detectorType == VQMRuleType || detectorType == VQMPTZRuleType)
                return RuleTypeEnum.DetectorTypeVqm;
            if (detectorType == NMDRuleType)
            {
                if (ruleGuid == NMD_AssetsProtection)
                    return RuleTypeEnum.DetectorTypeAssetProtection;
                else return RuleTypeEnum.DetectorTypeNonMotion;
            }
            if (detectorType == NMRRuleType)
                return RuleTypeEnum.DetectorTypeNonMotion;
            if (detectorType == VITrackRuleType)
                return RuleTypeEnum.DetectorTypeTrack;
            if (detectorType == VirtualTourRuleType)
                return RuleTypeEnum.DetectorTypeVirtualTour;
            if (detectorType == AssetProtectionRuleType)
                return RuleTypeEnum.DetectorTypeAssetProtection;

            return RuleTypeEnum.DetectorTypeMotion;
        }

        /// <summary>
        /// Sets HasShutdownMask, HasBlockMask or HasMask from the value of each Zone's first
        /// attribute, whatever that attribute is named, unlike RuleHasMask, which requires it to be
        /// called type. Flags are only ever set to true here.
        /// </summary>
        private static void UpdateRuleMasksData(RuleData ruleData)
        {
            if (string.IsNullOrWhiteSpace(ruleData.OriginalData))
                return;
            IEnumerable<XElement> zones = XDocument.Parse(ruleData.OriginalData).Descendants("Zone");
            if (zones != null && zones.Any())
            {
                foreach (XElement zoneTag in zones)
                {

                    XAttribute zoneType = zoneTag.FirstAttribute;
                    if (zoneType.Value.ToString().ToLower() == "shutdown")
                    {
                        ruleData.HasShutdownMask = true;
                    }
                    else if (zoneType.Value.ToString().ToLower() == "block")
                    {
                        ruleData.HasBlockMask = true;
                    }
                    else if (zoneType.Value.ToString().ToLower() == "mask")
                    {
                        ruleData.HasMask = true;
                    }
                }
            }
        }
        #endregion

    }
}
