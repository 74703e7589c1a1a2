/*
 * Holds flat data records for sensors and their rules, and two database upgrade steps that change
 * sensor and preset rows. Most properties carry a CSVField attribute with a column title and a
 * column index. The two copy constructors build a new record from an existing one by copying
 * property values through reflection. ChangeSensorLowBandwithMode opens its own connection and
 * runs one UPDATE. DeleteViTrackPresets runs one DELETE on the caller's connection and
 * transaction. Both write progress to the StreamWriter, and on any exception they log a failure
 * line instead of throwing.
 */
using System;
using System.Data.Common;
using System.IO;

using CommonInstallUtils;
using UpgradeHelper.MigrationReadiness;

namespace UpgradeHelper.UpgradeSteps
{
    public class SensorData
    {
        public SensorData()
        {

        }

        /// <summary>
        /// Copies every public property that SensorData declares or inherits, because
        /// CopyProperties is called here with T inferred as SensorData.
        /// </summary>
        public SensorData(SensorData source)
        {
            CopyProperties(source);
        }

        /// <summary>
        /// The property list comes from typeof(T), the compile-time type argument, not from
        /// this.GetType(). A call made through a SensorData reference copies only SensorData's
        /// properties, even when source is a RuleData. Values are assigned as they are, so
        /// reference-typed properties end up shared between source and copy.
        /// </summary>
        protected void CopyProperties<T>(T source)
        {
            var properties = typeof(T).GetProperties();
            for (int i = 0; i < properties.Length; i++)
            {
                properties[i].SetValue(this, properties[i].GetValue(source, null), null);
            }
        }

        /// <summary>
        /// The numbers are column indexes. Across SensorData and RuleData they run from 0 to 25
        /// with no repeats; for example, RuleId is 0, Site Id is 14 and Mask (Blue) is 25.
        /// </summary>
        [CSVField("Site Id", 14)]
        public int SiteId { get; set; }
        [CSVField("Site Name", 15)]
        public string SiteName { get; set; }

        [CSVField("Sensor Id", 5)]
        public int SensorId { get; set; }
        [CSVField("Sensor Type", 6)]
        public SensoreType SensorType { get; set; }

        [CSVField("Sensor Name", 7)]
        public string SensorName { get; set; }

        [CSVField("Preset Name", 8)]
        public string PresetName { get; set; }

        [CSVField("Agent Id", 9)]
        public int AgentId { get; set; }
        [CSVField("Agent Device Name", 10)]
        public string AgentDeviceName { get; set; }
        [CSVField("Agent Device Manufacture Name", 11)]
        public string AgentDeviceManufacturerName { get; set; }

        [CSVField("Agent Device Firmware", 12)]
        public string AgentDeviceFirmware { get; set; }
        [CSVField("Agent Version", 13)]
        public string AgentVersion { get; set; }

        [CSVField("Sensor Active", 20)]
        public bool? VideoSensorActive { get; set; }
        [CSVField("PTZ Active", 21)]
        public bool? PTZActive { get; set; }
        [CSVField("Digital Input Active", 22)]
        public bool? DigitalInputActive { get; set; }
        /// <summary>
        /// IsVap and AgentHost carry no CSVField attribute.
        /// </summary>
        public bool IsVap { get; set; }
        public string AgentHost { get; set; }
    }

    public class RuleData : SensorData
    {
        public RuleData()
            : base()
        {

        }

        public RuleData(RuleData source)
            : base(source)
        {
            // base(source) has already copied the SensorData properties. This second call runs
            // with T = RuleData, so it copies every property of RuleData, including the inherited
            // ones a second time.
            CopyProperties(source);
        }

        [CSVField("RuleId", 0)]
        public int RuleId { get; set; }

        [CSVField("Depricated", 4)]
        public bool Depricated { get; set; }

        [CSVField("Rule Name", 1)]
        public string Name { get; set; }
        [CSVField("Rule Is Active", 3)]
        public bool IsActive { get; set; }
        [CSVField("Rule Type", 2)]
        public string GuidDescription { get; set; }

        [CSVField("Schedule Count", 16)]
        public int RuleScheduleCount { get; set; }
        [CSVField("Reset Counter By Events", 18)]
        public bool CountingEvents { get; set; }
        [CSVField("Reset Counter Interval Min", 19)]
        public int CountingInterval { get; set; }
        [CSVField("Is Counting Rule", 17)]
        public bool IsCountingRule { get; set; }

        [CSVField("Shutdown Mask (Green)", 23)]
        public bool HasShutdownMask { get; set; }
        [CSVField("Block Mask (Yellow)", 24)]
        public bool HasBlockMask { get; set; }
        [CSVField("Mask (Blue)", 25)]
        public bool HasMask { get; set; }

        /// <summary>
        /// The properties from here to the end of the class carry no CSVField attribute.
        /// </summary>
        public Guid RuleGuid { get; set; }
        public Guid AlgorithemId { get; set; }
        public string Description { get; set; }
        public string SensoreData { get; set; }
        public string FilterData { get; set; }
        public string StatisticsData { get; set; }
        public string ToleranceData { get; set; }
        public int? CalibrationId { get; set; }
        public string SubType { get; set; }
        public string ExternalId { get; set; }
        public string OriginalData { get; set; }

        /// <summary>
        /// After a copy, this points to the same RuleData object as the source's property; the
        /// nested record is not duplicated.
        /// </summary>
        public RuleData IgnoreActivityMaskData { get; set; }
    }

    public struct SensorIdType
    {
        public int Id { get; set; }
        public SensoreType SensorType { get; set; }
    }

    /// <summary>
    /// All values are set once in the constructor, because the setters are private.
    /// </summary>
    class ScheduleRuleLinkData
    {
        public int ScheduleId { get; private set; }
        public int RuleId { get; private set; }

        public string ScheduleName { get; private set; }
        public RuleData Data { get; private set; }


        public ScheduleRuleLinkData(int scheduleId, int ruleId, string scheduleName, RuleData ruleData)
        {
            ScheduleId = scheduleId;
            RuleId = ruleId;
            ScheduleName = scheduleName;
            Data = ruleData;
        }
    }

    public class SensorUpdateHelper
    {
        #region ChangeSensorLowBandwithMode

        /// <summary>
        /// Takes connection settings rather than an open connection, and builds its own connection
        /// through InstallHelperDBUtils.GetConnection.
        /// </summary>
        public static void ChangeSensorLowBandwithMode(StreamWriter sw, string dbInstance, string dbUser, string dbPassword)
        {
            InstallHelperUtils.WriteLine(sw, "Updating sensors low bandwith mode");

            DbConnection connection = null;

            try
            {
                connection = InstallHelperDBUtils.GetConnection(sw, dbInstance, dbUser, dbPassword);
                using (var command = connection.CreateCommand())
                {
                    // Sets low bandwidth off only for rows reached through TreeChain_TRE with
                    // SensorType_TRE = 1, on outposts that are not VAP. The agent version is
                    // compared as text. For example, "5.0.1" matches on its first character,
                    // "4.2.7" matches on its first three characters, and "4.1" and "6.0" match
                    // neither test.
                    const string command4UpdateRules =
                        @" Update VideoSensor_VIS
                             Set VIS_LowBandwidth = 0
                             FROM  VideoSensor_VIS 
                             JOIN  TreeChain_TRE ON TreeChain_TRE.SensorId_TRE = VideoSensor_VIS.VIS_Id and TreeChain_TRE.SensorType_TRE = 1
                             JOIN  VideoOutpost_VOP on VideoOutpost_VOP.VOP_Id = TreeChain_TRE.VideoOutpost_TRE
                             WHERE VideoOutpost_VOP.VOP_IsVAP = 0 AND (LEFT(VOP_AgentVersion,1) = '5' OR LEFT(VOP_AgentVersion,3) = '4.2') ";

                    command.Connection = connection;
                    command.CommandText = command4UpdateRules;

                    command.ExecuteNonQuery();
                }

                // This line is written only when ExecuteNonQuery returned without throwing.
                InstallHelperUtils.WriteLine(sw, "Disabled low bandwidth mode for sensors with agent version greater or equal to 4.2");
            }
            catch
            {
                // The connection is closed here only on the failure path.
                if (connection != null)
                    connection.Close();
                InstallHelperUtils.WriteLine(sw, "Failed updating sensors low bandwith mode");
            }
        }
        #endregion

        #region DeleteViTrackPresets

        /// <summary>
        /// The method returns normally even when the delete fails, so the log line is the only sign
        /// of a failure.
        /// </summary>
        public static void DeleteViTrackPresets(StreamWriter sw, DbConnection connection, DbTransaction tran)
        {
            InstallHelperUtils.WriteLine(sw, "Deleting vitrack presets");

            try
            {
                using (var command = connection.CreateCommand())
                {
                    // Removes every PTZ preset row whose type is 1, whatever sensor it belongs to.
                    const string command4UpdateRules =
                        @" Delete From PTZPresets_PPS
                             Where PPS_PresetType = 1";

                    command.Connection = connection;
                    command.CommandText = command4UpdateRules;
                    // Enlisting the command in tran makes the delete part of the caller's unit of
                    // work, so it is committed or rolled back together with the other steps.
                    command.Transaction = tran;

                    command.ExecuteNonQuery();
                }

                InstallHelperUtils.WriteLine(sw, "Vitrack presets deleted");
            }
            catch
            {
                // The connection belongs to the caller, so it is left open for the later steps
                // and for the caller's commit or rollback.
                InstallHelperUtils.WriteLine(sw, "Failed deleting vitrack presets");
            }
        }

        #endregion
    }
}
