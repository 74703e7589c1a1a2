/*
 * Checks the upgrade helper's logic with no SQL Server. Private RuleConverter helpers are invoked
 * on DataRows built in memory and on the templates embedded in its assembly; a recording
 * DbConnection receives the delete commands; MigrationReadinessHelper is checked on version
 * mapping and on service, product and license probes that read files and registry keys the tests
 * create under HKEY_LOCAL_MACHINE and remove in finally blocks. The registry tests assume the
 * machine has none of these keys beforehand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CommonInstallUtils;
using Microsoft.Win32;
using MiraTia.Data.Contracts.Common_Data;
using UpgradeHelper.MigrationReadiness;
using UpgradeHelper.UpgradeSteps;
using Xunit;

namespace Tests
{
    // The database steps need SQL Server (OleDb, T-SQL); these tests cover the logic they rest on.
    // RuleConverter's conversion helpers are private, so they are called by reflection.
    public class UpgradeHelperTests
    {
        /// <summary>
        /// Namespace of the converted rule XML; every element lookup below must be qualified with
        /// it.
        /// </summary>
        private static readonly XNamespace Vi = "urn:ViGateway";

        private static object CallRuleConverter(string method, params object[] args)
        {
            // Finds a non-public static method by name; Invoke wraps any exception it throws in
            // TargetInvocationException and writes ref or out results back into the args array,
            // which the FixRuleParametersValues test reads.
            return typeof(RuleConverter).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        private static List<RuleTemplateRule> LoadRuleTemplates()
        {
            string[] ids;
            // Reads RuleTemplate.xml from the UpgradeHelper assembly's resources; the ids it also
            // returns are not needed.
            return RuleTemplateWrapper.GetRuleTemplates(typeof(RuleConverter).Assembly.GetManifestResourceStream("UpgradeHelper.UpgradeSteps.RuleTemplate.xml"), out ids);
        }

        // One row of RuleConverter.SelectRulesQuery, as GetRuleData reads it.
        private static DataRow RuleRow(Guid ruleGuid, Guid algorithm, string ruleXml)
        {
            var table = new DataTable();
            var values = new Dictionary<string, object>
            {
                { "SRL_Id", 12 }, { "SRL_RuleGUID", ruleGuid.ToString() }, { "SRL_AlgorithmId", algorithm },
                { "SRL_Name", "Gate " }, { "SRL_Description", "d" }, { "SRL_IsActive", 1 }, { "SRL_RuleSubType", "Intrusion" },
                { "SRL_ExternalId", "" }, { "GRD_Rule", "Person moving" }, { "RuleScheduleCount", 2 }, { "SRL_CalibrationId", DBNull.Value },
                { "SRL_Data", System.Text.Encoding.ASCII.GetBytes(ruleXml) }, { "SIT_Id", 3 }, { "SIT_Name", "North" }, { "VOP_Id", 4 },
                { "VOP_DeviceName", "" }, { "VOP_DeviceManufacturerName", "" }, { "VOP_DeviceFirmware", "" }, { "VOP_AgentVersion", "4.2" },
                { "VOP_IsVAP", "0" }, { "VOP_Host", "" }, { "VideoSensorIsActive", 1 }, { "PTZIsActive", DBNull.Value },
                { "DIS_IsActive", DBNull.Value }, { "VIS_Name", "Cam 1" }, { "PPS_Name", DBNull.Value }
            };
            // Columns and values come from enumerating the same dictionary, so they line up; a
            // DBNull value gets an int column, which accepts DBNull, while other columns take the
            // value's own type.
            foreach (var pair in values)
            {
                table.Columns.Add(pair.Key, pair.Value == DBNull.Value ? typeof(int) : pair.Value.GetType());
            }
            // Rows.Add returns the new row, still attached to its table.
            return table.Rows.Add(values.Values.ToArray());
        }

        private static RuleData GetRuleData(DataRow row, List<RuleTemplateRule> templates)
        {
            // The sensor's Id 7 is what the converted rule reports as SensorId.
            var sensor = new SensorIdType { Id = 7, SensorType = SensoreType.VideoSensor };
            return (RuleData)CallRuleConverter("GetRuleData", null, row, sensor, templates, null);
        }

        [Fact]
        public void GetRuleData_ConvertsOldRuleXmlAndItsBlockMaskToTheNewFormat()
        {
            // Old-format rule: a block zone with a three-point polygon, and a counter that resets
            // by time every 15 minutes.
            string oldRule = "<Rule><Zone type=\"block\"><Polygon><Point X=\"0.25\" Y=\"0.5\" /><Point X=\"0.75\" Y=\"0.5\" /><Point X=\"0.5\" Y=\"1\" /></Polygon></Zone>" +
                             "<ObjectCounterRule><Counting UseTimeForReset=\"true\" ResetTimeMinutes=\"15\" /></ObjectCounterRule></Rule>";

            // Passes the VMDPTZ_PersonMovingArea rule GUID with an algorithm id, and a name with a
            // trailing space that the test expects trimmed to Gate.
            RuleData rule = GetRuleData(RuleRow(RuleConverter.VMDPTZ_PersonMovingArea, new Guid("96015746-D4B6-40f5-9213-4320788FBDAF"), oldRule), null);

            // PTZ rule and algorithm are folded into their plain VMD ones.
            Assert.Equal(RuleConverter.VMD_PersonMovingArea, rule.RuleGuid);
            Assert.Equal(new Guid("7CC6AF87-B4A8-442c-BA7C-D8BB5A91A32F"), rule.AlgorithemId);
            Assert.Equal(7, rule.SensorId);
            Assert.Equal("Gate", rule.Name);
            // The test expects a time reset to give a counting rule that does not count events,
            // with CountingInterval 15 taken from ResetTimeMinutes.
            Assert.True(rule.IsCountingRule);
            Assert.False(rule.CountingEvents);
            Assert.Equal(15, rule.CountingInterval);
            Assert.True(rule.HasBlockMask);

            // The block zone becomes a separate ignore-activity-mask rule with an AOI zone.
            RuleData mask = rule.IgnoreActivityMaskData;
            Assert.Equal(RuleConverter.IgnoreActivityMaskRuleGuid, mask.RuleGuid);
            XElement zone = XDocument.Parse(mask.SensoreData).Root.Element(Vi + "Zones");
            Assert.Equal("ZoneType-AOI", zone.Element(Vi + "Type").Value);
            // The mask zone keeps the polygon's X values in their original order, as text.
            Assert.Equal(new[] { "0.25", "0.75", "0.5" }, zone.Descendants(Vi + "X").Select(x => x.Value));
            // Only that the mask's filter parses is checked.
            Assert.NotNull(XDocument.Parse(mask.FilterData));

            // A rule whose XML does not parse is dropped.
            Assert.Null(GetRuleData(RuleRow(RuleConverter.VMD_PersonMovingArea, Guid.Empty, "<Rule><Zone>"), null));
        }

        [Fact]
        public void GetRuleData_ConvertsMrRuleFromTheEmbeddedTemplates()
        {
            // An MR rule with an empty old rule takes its filter, sensor, statistics and tolerance
            // XML from the embedded templates; ReportingIntervalSeconds comes out as 0.
            RuleData rule = GetRuleData(RuleRow(RuleConverter.MR_Rule, Guid.Empty, "<Rule />"), LoadRuleTemplates());

            Assert.Equal(Vi + "Filter", XDocument.Parse(rule.FilterData).Root.Name);
            Assert.Equal(Vi + "Sensor", XDocument.Parse(rule.SensoreData).Root.Name);
            Assert.Equal("0", XDocument.Parse(rule.StatisticsData).Root.Element(Vi + "ReportingIntervalSeconds").Value);
            Assert.NotNull(XDocument.Parse(rule.ToleranceData));
        }

        [Fact]
        public void FixRuleParametersValues_ClampsConvertedFilterToTheRuleTemplate()
        {
            List<RuleTemplateRule> templates = LoadRuleTemplates();
            // The filter ends in a NUL character, so the result is trimmed before parsing;
            // DwellTime 900 and a Min of -1 are outside what the template allows for the rule.
            string filter = "<Filter xmlns=\"urn:ViGateway\">" +
                            "<FloatParameters><Type>Param-DwellTime</Type><Value>900</Value></FloatParameters>" +
                            "<MinMaxFilters><Type>MinMax-Size</Type><Min>-1</Min><Max>50</Max></MinMaxFilters></Filter>\0";
            // FixRuleParametersValues writes its result back through the fifth argument, which
            // reflection returns in the same array slot.
            var args = new object[] { null, RuleConverter.VMD_PersonMovingArea, templates, "Gate", filter };

            CallRuleConverter("FixRuleParametersValues", args);

            XDocument fixedFilter = XDocument.Parse(((string)args[4]).TrimEnd('\0'));
            // The test expects 900 clamped to 600 and -1 raised to 0, while Max 50, already in
            // range, stays.
            Assert.Equal("600", fixedFilter.Descendants(Vi + "Value").Single().Value);
            Assert.Equal("0", fixedFilter.Descendants(Vi + "Min").Single().Value);
            Assert.Equal("50", fixedFilter.Descendants(Vi + "Max").Single().Value);

            // A rule with no template, or data that is not XML, is left as it is.
            args = new object[] { null, RuleConverter.MR_Rule, templates, "MR", filter };
            CallRuleConverter("FixRuleParametersValues", args);
            // Unchanged means the very same string, trailing NUL included.
            Assert.Equal(filter, args[4]);
            args = new object[] { null, RuleConverter.VMD_PersonMovingArea, templates, "Gate", "not xml" };
            CallRuleConverter("FixRuleParametersValues", args);
            Assert.Equal("not xml", args[4]);
        }

        // Stands in for the caller's open database connection; its commands record their text and
        // can be made to fail.
        private class RecordingConnection : DbConnection
        {
            /// <summary>
            /// Open and Close only flip the state; the database name is fixed and starting a
            /// transaction throws NotSupportedException, so a test fails if the code it calls opens
            /// one.
            /// </summary>
            private ConnectionState _state;
            public readonly List<string> Commands = new List<string>();
            public bool Fail;
            public override string ConnectionString { get; set; }
            public override string Database => "TelreTo2";
            public override string DataSource => "";
            public override string ServerVersion => "";
            public override ConnectionState State => _state;
            public override void Open() { _state = ConnectionState.Open; }
            public override void Close() { _state = ConnectionState.Closed; }
            public override void ChangeDatabase(string databaseName) { }
            protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
            /// <summary>
            /// Each command points back at its connection so ExecuteNonQuery can check Fail and
            /// record its text there.
            /// </summary>
            protected override DbCommand CreateDbCommand() => new RecordingCommand { Owner = this };
        }

        private class RecordingCommand : DbCommand
        {
            public RecordingConnection Owner;
            public override string CommandText { get; set; }
            public override int CommandTimeout { get; set; }
            public override CommandType CommandType { get; set; }
            public override bool DesignTimeVisible { get; set; }
            public override UpdateRowSource UpdatedRowSource { get; set; }
            protected override DbConnection DbConnection { get; set; }
            protected override DbParameterCollection DbParameterCollection => throw new NotSupportedException();
            protected override DbTransaction DbTransaction { get; set; }
            public override void Cancel() { }
            public override void Prepare() { }
            protected override DbParameter CreateDbParameter() => throw new NotSupportedException();
            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw new NotSupportedException();
            public override object ExecuteScalar() => throw new NotSupportedException();
            /// <summary>
            /// With Fail set it throws before recording, so a failed delete leaves no text;
            /// otherwise it records CommandText and reports one row. The other execute methods
            /// throw.
            /// </summary>
            public override int ExecuteNonQuery()
            {
                if (Owner.Fail)
                {
                    throw new InvalidOperationException("Delete failed");
                }
                Owner.Commands.Add(CommandText);
                return 1;
            }
        }

        [Fact]
        public void GetSensorsConvertedRules_ReportsAnErrorWhenTheConverterDoesNotInitialize()
        {
            bool ruleError;

            // A null first argument with empty strings leaves the converter uninitialized: the
            // result is null and ruleError is set, with no exception thrown.
            Assert.Null(RuleConverter.GetSensorsConvertedRules(null, AppDomain.CurrentDomain.BaseDirectory, "", "", "", out ruleError));
            Assert.True(ruleError);
        }

        [Fact]
        public void DeleteViTrackPresets_LeavesTheCallersConnectionOpenWhenTheDeleteFails()
        {
            var connection = new RecordingConnection { Fail = true };
            // The test opens the connection itself, as a caller would.
            connection.Open();

            // The call is not wrapped, so the failure raised by the delete must not escape, and it
            // must not close the caller's connection.
            SensorUpdateHelper.DeleteViTrackPresets(null, connection, null);

            Assert.Equal(ConnectionState.Open, connection.State);
        }

        [Fact]
        public void DeleteObsoleteEvents_DeletesTheEventsOfTheDeletedRulesOnly()
        {
            var connection = new RecordingConnection();

            // All other arguments are null; the connection and the deleted rule ids 5 and 9 come
            // last.
            CallRuleConverter("DeleteObsoleteEvents", null, null, null, null, connection, null, new uint[] { 5, 9 });

            // The exact text is compared, spacing included: one delete whose id list starts with
            // NULL before the given ids.
            Assert.Equal("Delete From Events_EVS Where EVS_RuleId in (NULL,5,9)", Assert.Single(connection.Commands));
        }

        [Fact]
        public void GetTelretoVersion_MapsInstalledVersionsAndNullToUnknown()
        {
            // Boundaries: 5.6 and above give Next, 5.5 Iron, 5.4 Himalaya, 5.0 Dragon, 4.2 Choppy,
            // 4.1 BeforeChoppy, and 3.9 or null Unknown.
            Assert.Equal(TelreToVersion.Next, MigrationReadinessHelper.GetTelretoVersion(new Version(6, 0)));
            Assert.Equal(TelreToVersion.Next, MigrationReadinessHelper.GetTelretoVersion(new Version(5, 6)));
            Assert.Equal(TelreToVersion.Iron, MigrationReadinessHelper.GetTelretoVersion(new Version(5, 5)));
            Assert.Equal(TelreToVersion.Himalaya, MigrationReadinessHelper.GetTelretoVersion(new Version(5, 4)));
            Assert.Equal(TelreToVersion.Dragon, MigrationReadinessHelper.GetTelretoVersion(new Version(5, 0)));
            Assert.Equal(TelreToVersion.Choppy, MigrationReadinessHelper.GetTelretoVersion(new Version(4, 2)));
            Assert.Equal(TelreToVersion.BeforeChoppy, MigrationReadinessHelper.GetTelretoVersion(new Version(4, 1)));
            Assert.Equal(TelreToVersion.Unknown, MigrationReadinessHelper.GetTelretoVersion(new Version(3, 9)));
            Assert.Equal(TelreToVersion.Unknown, MigrationReadinessHelper.GetTelretoVersion(null));
        }

        [Fact]
        public void GetVmsInfoFromChoppiVmsTable_ReadsTheVmsTypeIgnoringCase()
        {
            // Private static helper found by reflection; the lambda fixes host, port and login and
            // varies only the VMS GUID and the type string.
            MethodInfo getVmsInfo = typeof(VapVmsUpdateHelper).GetMethod("GetVmsInfoFromChoppiVmsTable", BindingFlags.NonPublic | BindingFlags.Static);
            Func<Guid, string, string> edition = (guid, type) =>
                ((VmsInfo)getVmsInfo.Invoke(null, new object[] { "10.0.0.5", 5500, guid, "admin", "admin", type, "" })).Edition;

            Assert.Equal("Omnicast", edition(VapVmsUpdateHelper.VAPGenetec, "Genetec"));
            Assert.Equal("Security Center", edition(VapVmsUpdateHelper.VAPGenetec, "GenetecSC"));
            Assert.Equal("Ocularis IS/CS", edition(VapVmsUpdateHelper.VAPONSSI, "ONSSICS"));
            // Onssies against ONSSICS shows the type string is matched without regard to case.
            Assert.Equal("Ocularis ES", edition(VapVmsUpdateHelper.VAPONSSI, "Onssies"));
        }

        [Fact]
        public void CheckLbsServiceExists_MapsAServiceOfMajorSixToNext()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var lbs = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("LoadBalancingServer"), System.Reflection.Emit.AssemblyBuilderAccess.Save, folder);
            lbs.SetCustomAttribute(new System.Reflection.Emit.CustomAttributeBuilder(typeof(AssemblyFileVersionAttribute).GetConstructor(new[] { typeof(string) }), new object[] { "6.2.0.0" }));
            lbs.DefineDynamicModule("LoadBalancingServer.dll", "LoadBalancingServer.dll");
            lbs.DefineVersionInfoResource();
            lbs.Save("LoadBalancingServer.dll");
            string key = "SYSTEM\\CurrentControlSet\\Services\\" + InstallHelperUtils.LBS_SERVICE_NAME;
            using (RegistryKey service = Registry.LocalMachine.CreateSubKey(key))
            {
                // ImagePath here is the bare DLL path, with no quotes or arguments.
                service.SetValue("ImagePath", Path.Combine(folder, "LoadBalancingServer.dll"));
            }
            try
            {
                bool onThisMachine;
                System.Diagnostics.FileVersionInfo version = null;
                // Major version 6 maps to Next, and the service is reported as on this machine;
                // version is filled in through ref.
                Assert.Equal(TelreToVersion.Next, MigrationReadinessHelper.CheckLbsServiceExists(new List<StreamWriter>(), out onThisMachine, ref version));
                Assert.True(onThisMachine);
                Assert.Equal(6, version.FileMajorPart);
            }
            finally
            {
                // The false argument keeps cleanup from throwing when the key is already gone.
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void IsCleanInstall_FindsAnInstalledEarlierProductAndItsVersion()
        {
            var writers = new List<StreamWriter>();
            TelreToVersion installed;
            // Without any earlier product key the install is clean and the installed version is
            // Unknown.
            Assert.True(MigrationReadinessHelper.IsCleanInstall(writers, out installed));
            Assert.Equal(TelreToVersion.Unknown, installed);

            string key = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + InstallHelperUtils.CHOPPY_PRODUCT_KEY;
            using (RegistryKey product = Registry.LocalMachine.CreateSubKey(key))
            {
                // DisplayVersion 4.2.1 is expected to map to Choppy, like Version 4.2 above.
                product.SetValue("DisplayVersion", "4.2.1");
            }
            try
            {
                Assert.False(MigrationReadinessHelper.IsCleanInstall(writers, out installed));
                Assert.Equal(TelreToVersion.Choppy, installed);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void GetLbsServicePort_ReadsHexPortBesideTheServiceAndNullWithoutService()
        {
            // Runs before the service key is created: with no service the port is null.
            Assert.Null(MigrationReadinessHelper.GetLbsServicePort(null));

            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // The port is read as hex from the .conf beside the service executable: 0x1F90 = 8080;
            // the other line is skipped.
            File.WriteAllLines(Path.Combine(folder, "LoadBalancingServer.conf"), new[] { "LogLevel=3", "WebServicePort=0x1F90" });
            string key = "SYSTEM\\CurrentControlSet\\Services\\" + InstallHelperUtils.LBS_SERVICE_NAME;
            using (RegistryKey service = Registry.LocalMachine.CreateSubKey(key))
            {
                // ImagePath is quoted and carries an argument, which must be stripped to find the
                // folder.
                service.SetValue("ImagePath", "\"" + Path.Combine(folder, "LoadBalancingServer.exe") + "\" -service");
            }
            try
            {
                Assert.Equal("8080", MigrationReadinessHelper.GetLbsServicePort(null));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LicenseChecks_AreRefusedAndAMissingFileIsNotValid()
        {
            // GetTempFileName leaves an empty file, which does not count as a license.
            string licenseFile = Path.GetTempFileName();
            try
            {
                string error;
                int errorCode;
                bool hasSup;
                Assert.False(MigrationReadinessHelper.SavviLicenseValid(licenseFile, false, out error, out errorCode, out hasSup));
                // An existing but invalid file gives a nonzero error code, no support flag and the
                // message No valid license.
                Assert.NotEqual(0, errorCode);
                Assert.False(hasSup);
                Assert.Equal("No valid license.", error);
                // The second flag value changes nothing for this file.
                Assert.False(MigrationReadinessHelper.SavviLicenseValid(licenseFile, true, out error, out errorCode, out hasSup));

                string code;
                Assert.False(MigrationReadinessHelper.GetMachineCode(out code, out error));
                // Getting the machine code fails and leaves code null.
                Assert.Null(code);

                Assert.False(MigrationReadinessHelper.SavviLicenseValid(licenseFile + ".missing", true, out error, out errorCode, out hasSup));
                // A file that does not exist is still not valid, but with error code 0.
                Assert.Equal(0, errorCode);
            }
            finally
            {
                File.Delete(licenseFile);
            }
        }
    }
}
