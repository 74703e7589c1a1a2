/*
 * Reads VAP rows and the vms_vms row from a database and turns them into VmsInfo records,
 * rebuilding each record's configuration XML by plugin Guid. It then writes those records into
 * VideoManagementSystem_VMS and re-points or deletes the old VAP sensors and outposts.
 * GetVapVmsDataFromChoppi fills the VAP, VMS and deprecated-VMS lists in three chained steps that
 * share one dictionary keyed by host and port. So a VMS reached through several VAPs, or also
 * present in vms_vms, becomes a single record that carries the merged cameras. UpdateChoppiVms
 * inserts such a VmsInfo list and assigns sensors inside one transaction, then reads the new ids
 * back, while UpdateVapSensors and DeleteDepricatedVmsSensors take the VAP list and remove sensors
 * and old outposts. The public steps catch their own exceptions and log them to the StreamWriter,
 * and those that return a bool report false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using CommonInstallUtils;
using UpgradeHelper.MigrationReadiness;

namespace UpgradeHelper.UpgradeSteps
{
    /// <summary>
    /// Stateless static helper: nothing is kept between calls except the read-only Guid fields,
    /// which the plugin branches below compare against with ==.
    /// </summary>
    public class VapVmsUpdateHelper
    {
        /// <summary>
        /// Plugin Guids matched against VapInfo.PluginGuid and against the result of
        /// GetPluginGuidByName. GetVmsNameByGuid maps all nine to a display name. GetWorkMode,
        /// GetVmsNameAddressStringByGuid and both GetVmsParamsXml overloads branch on only some of
        /// them and fall back to a default for the rest.
        /// </summary>
        public static readonly Guid VAPSonyPTZ = new Guid("55a017db-da41-4328-86a4-e10d9ce1d51e");
        public static readonly Guid VAPVerint = new Guid("6fae75b4-ffcd-47b5-9790-2e7a2a689bf0");
        public static readonly Guid VAPCisco = new Guid("b7317b0f-2946-4015-9221-6bd5af0eb2f5");
        public static readonly Guid VAPDVTel = new Guid("7e733b22-b302-40f6-a3ae-c365a0ce5b62");
        public static readonly Guid VAPGenetec = new Guid("d34ee4f4-03a0-11dc-9138-00115b5a973b");
        public static readonly Guid VAPMilestone = new Guid("0e608a13-a20e-4740-a9d6-5ba7b4652fcb");
        public static readonly Guid VAPONSSI = new Guid("4991c2db-8dd4-4c33-b185-b0e00e0f5b29");
        public static readonly Guid VAPValnebex = new Guid("529eb99f-a8ff-4c14-aa1f-29c84a4ced3e");
        public static readonly Guid VAPFilePlugin = new Guid("33720939-af9b-43ca-b69e-7362b2dfe0df");

        /// <summary>
        /// Convenience overload that forwards to the full one with string.Empty as the database
        /// name; the three out lists are filled exactly as there.
        /// </summary>
        public static bool GetVapVmsDataFromChoppi(StreamWriter sw, string dbInstance, string dbUser, string dbPassword, out List<VapInfo> choppiVaps, out List<VmsInfo> choppiVms, out List<VmsInfo> deprecatedVmss)
        {
            return GetVapVmsDataFromChoppi(sw,dbInstance, dbUser, dbPassword, string.Empty, out choppiVaps, out choppiVms, out deprecatedVmss);
        }

        public static bool GetVapVmsDataFromChoppi(StreamWriter sw, string dbInstance, string dbUser, string dbPassword,
            string dbName, out List<VapInfo> choppiVaps, out List<VmsInfo> choppiVms, out List<VmsInfo> deprecatedVmss)
        {
            InstallHelperUtils.WriteLine(sw, "GetVapVmsDataFromChoppi Started");
            // The out lists are created before any query runs, so callers get empty lists rather
            // than null even when the first step fails.
            choppiVaps = new List<VapInfo>();
            choppiVms = new List<VmsInfo>();
            deprecatedVmss = new List<VmsInfo>();
            // Shared by the second and third steps: maps (address, port) to the VmsInfo already
            // added to choppiVms. Tuple and string equality are ordinal, so "Host1" and "host1",
            // or the same server reached by name and by IP, make two separate entries.
            var addedVmses = new Dictionary<Tuple<string, int>, VmsInfo>();
            // The && chain stops at the first step that returns false. A failed VAP read skips
            // both VMS steps, and one failing VAP in FillVmsInfoFromVaps skips the vms_vms read,
            // while anything already added stays in the lists. The order matters because
            // FillVmsInfoFromVmsTable merges into entries that FillVmsInfoFromVaps put into
            // addedVmses.
            bool result = FillVapInfo(sw, dbInstance, dbUser, dbPassword, dbName, choppiVaps)
                && FillVmsInfoFromVaps(sw, dbInstance, dbUser, dbPassword, dbName, choppiVaps, addedVmses, choppiVms, deprecatedVmss) &&
                    FillVmsInfoFromVmsTable(sw, dbInstance, dbUser, dbPassword, dbName, addedVmses, choppiVms, deprecatedVmss);
            InstallHelperUtils.WriteLine(sw, "GetVapVmsDataFromChoppi Finished");
            return result;
        }

        /// <summary>
        /// Loads the vap_vap rows into choppiVaps. It keeps only rows whose port, agent id and
        /// plugin Guid parse and whose configuration XML yields a parameter dictionary. It returns
        /// true even when nothing was found, and false only if the query or the loop throws.
        /// </summary>
        private static bool FillVapInfo(StreamWriter sw, string dbInstance, string dbUser, string dbPassword,
            string dbname, List<VapInfo> choppiVaps)
        {
            try
            {


                const string vapsql = "select * from  vap_vap";
                // A null table is treated as no VAPs: the method still returns true and choppiVaps
                // stays empty.
                DataTable vaps = InstallHelperDBUtils.FillTable(sw, vapsql, dbInstance, dbUser, dbPassword, dbname);
                if (vaps != null)
                {
                    InstallHelperUtils.WriteLine(sw, String.Format("Found {0} Choppi vaps", vaps.Rows.Count));
                    foreach (DataRow vapRow in vaps.Rows)
                    {
                        int agentId, vapPort;
                        Guid vapPlugin;
                        // All three values must parse; a row with, say, a non-numeric VAP_Port is
                        // skipped without a log line.
                        if (int.TryParse(vapRow["VAP_Port"].ToString(), out vapPort) &&
                            int.TryParse(vapRow["VAP_AgentId"].ToString(), out agentId)
                            && Guid.TryParse(vapRow["VAP_Plugin"].ToString(), out vapPlugin))
                        {
                            var vapHost = vapRow["VAP_Host"].ToString().Trim();
                            var vapConfig = vapRow["VAP_PluginConfiguration"].ToString().Trim();
                            bool passwordEncrypted;
                            // A null dictionary means the XML could not be read (see
                            // GetVapParametersFromConfigXml). The encrypted flag is kept on
                            // VapInfo so GetVmsParamsXml can decode the password later.
                            Dictionary<string, string> vapParameters = GetVapParametersFromConfigXml(sw, vapConfig,out passwordEncrypted);
                            if (vapParameters != null)
                            {
                                sw.WriteLine( string.Format("Found Vap on host {0}, port {1}", vapHost, vapPort));
                                choppiVaps.Add(new VapInfo(agentId, vapHost, vapPort, vapPlugin, vapParameters,passwordEncrypted));
                            }
                            else
                            {
                                 
                                sw.WriteLine( string.Format("failed parsing vap configuration xml. ignoring Vap on host {0}, port {1}", vapHost, vapPort));
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                InstallHelperUtils.WriteLine(sw, "Failed Retrieving choppi vaps data ", ex);
            }
            return false;
        }

        /// <summary>
        /// Builds one VmsInfo per VAP from its parameters and attaches that VAP's assigned cameras.
        /// Deprecated VAPs go to deprecatedVmss as they are, and other VAPs are merged by (address,
        /// port) through addedVmses. A VAP that throws is logged and makes the result false, but
        /// the loop goes on with the next VAP.
        /// </summary>
        private static bool FillVmsInfoFromVaps(StreamWriter sw, string dbInstance, string dbUser, string dbPassword,
            string dbName, List<VapInfo> choppiVaps, Dictionary<Tuple<string, int>, VmsInfo> addedVmses, List<VmsInfo> choppiVms, List<VmsInfo> deprecatedVmss)
        {
            bool result = true;
            foreach (VapInfo vapInfo in choppiVaps)
            {
                try
                {
                    // Only sensors with a non-empty stream info are fetched here. The result is
                    // null when the query fails, which the null checks below allow for.
                    IEnumerable<VmsCamera> vapCameras = GetVapCameras(sw, vapInfo.Id, dbInstance, dbUser, dbPassword, dbName, true);
                    Guid vmsGuid = vapInfo.PluginGuid;
                    string vmsConfiguration, vmsAddress;
                    int vmsPort;
                    string vmsUser, vmsPassword, vmsEdition;
                    bool windowsAuthentication;
                    // Rebuilds the configuration XML from the VAP parameter dictionary and returns
                    // address, port, credentials, edition and the authentication flag as out
                    // values. Keys missing from the dictionary leave the empty or zero defaults.
                    vmsConfiguration = GetVmsParamsXml(vmsGuid, vapInfo.Parameters, vapInfo.VmsPaswordEncrypted, out vmsAddress, out vmsPort, out vmsUser, out vmsPassword, out vmsEdition, out windowsAuthentication);
                    var vmsInfo = new VmsInfo
                    {
                        Host = vmsAddress,
                        Port = vmsPort,
                        User = vmsUser,
                        Password = vmsPassword,
                        VmsGuid = vmsGuid,
                        Configuration = vmsConfiguration,
                        VmsName = GetVmsNameAddressStringByGuid(vmsGuid, vmsEdition, vmsAddress),
                        Edition = vmsEdition,
                        WindowsAuthentication = windowsAuthentication
                    };
                    // Set after the initializer because GetWorkMode reads VmsGuid, Edition and
                    // WindowsAuthentication from the finished object.
                    vmsInfo.WorkMode = GetWorkMode(vmsInfo);
                    
                    // Deprecated VAPs skip the address and port check and the dictionary, so two
                    // deprecated VAPs for the same server give two entries in deprecatedVmss.
                    if (vapInfo.Depricated)
                    {
                        InstallHelperUtils.WriteLine(sw, string.Format("Found depricated VMS. name:{0}, host: {1}",vmsInfo.VmsName, vmsInfo.Host));
                        deprecatedVmss.Add(vmsInfo);
                        if (vapCameras != null && vapCameras.Any())
                        {
                            vmsInfo.VmsCameras.AddRange(vapCameras);
                        }
                    }
                    else if (vmsConfiguration != string.Empty && vmsAddress != string.Empty && vmsPort != 0)
                    {

                        var tempKey = new Tuple<string, int>(vmsAddress, vmsPort);
                        // The first VAP seen for a given (address, port) decides the VmsInfo
                        // fields; later VAPs with the same key only add cameras.
                        if (!addedVmses.ContainsKey(tempKey))
                        {
                             

                                InstallHelperUtils.WriteLine(sw, string.Format("Found VMS name:{0}, host: {1}, port: {2}, working mode: {3}", vmsInfo.VmsName, vmsInfo.Host,vmsInfo.Port,vmsInfo.WorkMode));
                            choppiVms.Add(vmsInfo);
                            addedVmses.Add(tempKey, vmsInfo);
                        }
                        // Cameras from later VAPs with the same key are merged onto the stored
                        // entry. Contains relies on VmsCamera equality, so a camera equal to one
                        // already there is not added twice.
                        if (vapCameras != null)
                        {
                            foreach (VmsCamera camera in vapCameras)
                            {
                                if (!addedVmses[tempKey].VmsCameras.Contains(camera))
                                {
                                    addedVmses[tempKey].VmsCameras.Add(camera);
                                } 
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    InstallHelperUtils.WriteLine(sw, "Failed Retrieving choppi vms data ", ex);
                    result = false;
                }
            }
            return result;
        }



        /// <summary>
        /// Reads the vms_vms table and folds its first row into the lists. A row whose type maps to
        /// VAPCisco goes to deprecatedVmss. A known type whose (host, port) matches a VAP-derived
        /// entry only flags that entry with VmsInMappingTable, and any other known type is added as
        /// a new VmsInfo. Unknown types are ignored.
        /// </summary>
        private static bool FillVmsInfoFromVmsTable(StreamWriter sw, string dbInstance, string dbUser, string dbPassword,
            string dbName, Dictionary<Tuple<string, int>, VmsInfo> addedVmses, List<VmsInfo> choppiVms, List<VmsInfo> deprecatedVmss)
        {
            try
            {

                const string chvmssql = "select * from  vms_vms";
                DataTable vmss = InstallHelperDBUtils.FillTable(sw, chvmssql, dbInstance, dbUser, dbPassword, dbName);
                // Only row 0 is examined. A type of none in any letter case, or an empty table,
                // leaves the lists unchanged and still returns true.
                if (vmss != null && vmss.Rows.Count > 0 && vmss.Rows[0]["VMS_Type"].ToString().ToLower() != "none")
                {

                    int chvmsId;
                    int chvmsPort;
                    string configuration = null;
                    // Both VMS_Id and VMS_Port must parse as int; otherwise the row is skipped and
                    // the method still returns true.
                    if (int.TryParse(vmss.Rows[0]["VMS_Id"].ToString(), out chvmsId) &&
                        int.TryParse(vmss.Rows[0]["VMS_Port"].ToString(), out chvmsPort))
                    {
                        var chvmsHost = vmss.Rows[0]["VMS_Host"].ToString().Trim();
                        var chvmsType = vmss.Rows[0]["VMS_Type"].ToString().Trim();
                        var chvmsUser = vmss.Rows[0]["VMS_Username"].ToString().Trim();
                        var chvmsPassword = vmss.Rows[0]["VMS_Password"].ToString().Trim();
                        // A database NULL comes back from the DataRow indexer as DBNull.Value,
                        // whose ToString is empty, so configuration then ends up as an empty
                        // string.
                        if (vmss.Rows[0]["VMS_Configuration"] != null)
                        {
                            configuration =vmss.Rows[0]["VMS_Configuration"].ToString();
                        }
                        // Maps the trimmed type text to a plugin Guid; a type with no case label
                        // gives Guid.Empty.
                        Guid vmsGuid = GetPluginGuidByName(chvmsType);

                        // Built before the branch below, so the VAPCisco case also gets
                        // configuration XML and a work mode. A VAPMilestone row has its raw
                        // configuration scanned for domain and authentication here.
                        var vmsInfo = GetVmsInfoFromChoppiVmsTable(chvmsHost, chvmsPort, vmsGuid, chvmsUser, chvmsPassword, chvmsType, configuration);
                        if (vmsGuid == VAPCisco)
                        {
                            // VAPCisco rows are not merged into choppiVms here, even when a VAP
                            // produced the same host and port.
                            deprecatedVmss.Add(vmsInfo);
                        }
                        else if (vmsGuid != Guid.Empty)
                        {
                            var tempKey = new Tuple<string, int>(chvmsHost, chvmsPort);
                            if (!addedVmses.ContainsKey(tempKey))
                            {
                                choppiVms.Add(vmsInfo);
                            }
                            else
                            {
                                addedVmses[tempKey].VmsInMappingTable = true;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                InstallHelperUtils.WriteLine(sw, "Failed Retrieving choppi vms info from vms_vms table ", ex);
            }
            return false;
        }


        /// <summary>
        /// Inserts one VideoManagementSystem_VMS row per VmsInfo and re-points sensors to the new
        /// ids inside one transaction. After the commit it reads each row's id back into VmsInfo.Id
        /// by matching the configuration text. If an insert or the commit fails, it rolls back,
        /// records one MigrationIssueInfo naming the last VMS the loop reached, and returns false.
        /// </summary>
        public static bool UpdateChoppiVms(StreamWriter sw, string dbInstance, string dbUser, string dbPassword, List<VmsInfo> choppiVmss, List<MigrationIssueInfo> issues)
        {
            // Nothing to migrate counts as success, and no connection is opened.
            if (choppiVmss == null || choppiVmss.Count == 0)
            {
                return true;
            }
            
            InstallHelperUtils.WriteLine(sw, "UpdateChoppiVms started");
            DbConnection connection = null;
            try
            {
                connection = InstallHelperDBUtils.GetConnection(sw, dbInstance, dbUser, dbPassword);
                InstallHelperUtils.WriteLine(sw, "Connection to db created");
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    // Hold the name and host of the VMS being inserted so the catch block can
                    // report which one failed; after the loop they still name the last VMS.
                    string vmsNameForLog = string.Empty;
                    string vmsHostForLog = string.Empty;
                    try
                    {
                        var vmsesWithNewId = new List<VmsInfoWithNewId>();
                        InstallHelperUtils.WriteLine(sw, "transaction started");


                        // One command is reused for every insert; Parameters.Clear below keeps
                        // each iteration at exactly five parameters.
                        DbCommand command = connection.CreateCommand();
                        command.Transaction = transaction;

                        foreach (VmsInfo vms in choppiVmss)
                        {
                            vmsNameForLog = vms.VmsName;
                            vmsHostForLog = vms.Host;

                           // The insert and the Select run as one batch. The insert returns no
                           // result set, so ExecuteScalar gets the Max id. The (int) cast needs
                           // VMS_Id to be an int column. The OleDb connection binds the parameters
                           // by position, in the order they are added below.
                           string insertVmsString = "insert into VideoManagementSystem_VMS(VMS_Plugin, VMS_Configuration, VMS_WorkMode, VMS_Host, VMS_Name)" +
                                                "values (?,?,?,?,?) Select Max(VMS_Id) From VideoManagementSystem_VMS";
                            command.CommandText = insertVmsString;
                            command.Parameters.Clear();
                            AddParameter(command, "@Plugin", vms.VmsGuid.ToString());
                            AddParameter(command, "@Configuration", vms.Configuration);
                            AddParameter(command, "@WorkMode", vms.WorkMode);
                            AddParameter(command, "@Host", vms.Host);
                            AddParameter(command, "@Name", vms.VmsName);
                            int insertedId = (int) command.ExecuteScalar();
                            sw.WriteLine(String.Format("inserted VMS {0}, {1}:{2}", vms.VmsName, vms.Host, vms.Port));
                            // The new ids are collected so UpdateMappedSensorsVms can write them
                            // into VideoSensor_VIS before the commit.
                            vmsesWithNewId.Add(new VmsInfoWithNewId{Vms = vms, NewId = insertedId});
                        }
                        // Runs on the same connection and transaction. It catches its own
                        // exceptions, so failed sensor updates are only logged and the inserted
                        // VMS rows are still committed.
                        UpdateMappedSensorsVms(sw, vmsesWithNewId, connection, transaction);

                        transaction.Commit();
                        InstallHelperUtils.WriteLine(sw, "transaction commited");
                    }

                    catch (Exception ex)
                    {
                        if (issues != null)
                        {
                            issues.Add(new MigrationIssueInfo(!string.IsNullOrEmpty(vmsHostForLog) ?
                                                                          string.Format("{0}({1}) VMS", vmsNameForLog, vmsHostForLog) :
                                                                          string.Format("{0} VMS", vmsNameForLog), "Not Migrated"));
                        }
                        InstallHelperUtils.WriteLine(sw, "exception while preforming transaction. ", ex);
                        InstallHelperUtils.WriteLine(sw, "Transaction failed rolling back.");
                        // Rolling back undoes the inserts and sensor updates made by this call
                        // together, and the method returns before the id lookup.
                        transaction.Rollback();
                        return false;
                    }
                }
                // Runs after the commit: if this lookup throws, the method returns false even
                // though the VMS rows and sensor updates are already stored.
                try
                {
                    var stringB = new StringBuilder();
                    foreach (var vmsInfo in choppiVmss)
                    {
                        stringB.Clear();
                        stringB.AppendLine("Select VMS_ID");
                        stringB.AppendLine("From VideoManagementSystem_VMS");
                        // Matches the row by its exact configuration text, with single quotes
                        // doubled for the SQL literal. AddParameter stored a null Configuration as
                        // an empty string, which the ?? string.Empty here mirrors. Two VMSs with
                        // identical configuration text would match the same rows.
                        stringB.AppendLine(string.Format("Where VMS_Configuration = '{0}'", (vmsInfo.Configuration ?? string.Empty).Replace("'", "''")));
                        var table = InstallHelperDBUtils.FillTableDuringUpgrade(sw, stringB.ToString(), dbInstance, dbUser,
                                                                dbPassword);
                        int id;
                        // Takes the first returned row; the query has no ORDER BY. If nothing
                        // matches or VMS_ID does not parse, vmsInfo.Id keeps its previous value.
                        if (table.Rows.Count > 0 && int.TryParse(table.Rows[0]["VMS_ID"].ToString(), out id))
                        {
                            vmsInfo.Id = id;
                        }
                    }
                }
                catch (Exception ex)
                {
                    InstallHelperUtils.WriteLine(sw, "exception while Retrieving vms ids. ", ex);
                    return false;
                }
                return true;
            }
            catch
            {
                // Failures outside the inner blocks, such as opening the connection or beginning
                // the transaction, end here and return false without logging the exception;
                // finally still runs.
                return false;
            }
            finally
            {
                // Null when GetConnection threw; otherwise the connection is closed and disposed
                // on every path, including the early returns above.
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
                InstallHelperUtils.WriteLine(sw, "UpdateChoppiVms finished");
            }
        }

        /// <summary>
        /// Appends one input parameter. A null value is stored as an empty string, so a VmsInfo
        /// with a null Host writes '' rather than NULL.
        /// </summary>
        private static void AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = value ?? string.Empty;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Sets VIS_VmsId on existing sensors to the newly inserted VMS ids. When a VMS came from
        /// vms_vms, every sensor with a stream info is first given that VMS's id as a default. Then
        /// each VMS claims the sensors whose stream info matches one of its cameras. Any failure is
        /// logged and swallowed, so the caller's transaction goes on.
        /// </summary>
        private static void UpdateMappedSensorsVms(StreamWriter sw, IEnumerable<VmsInfoWithNewId> vmses, DbConnection connection, DbTransaction transaction)
        {
            try
            {
                InstallHelperUtils.WriteLine(sw, "Update Vms Id in mapped sensors");

                // Only one flagged VMS serves as the default: if several are flagged
                // VmsInMappingTable, the earliest in the list wins.
                var mappedVmses = vmses.Where(v => v.Vms.VmsInMappingTable);
                VmsInfoWithNewId mappedWithMappingTable = null;
                if (mappedVmses != null && mappedVmses.Any())
                {
                    mappedWithMappingTable = mappedVmses.First();
                }
                 

                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.Connection = connection;
                    command.Transaction = transaction;

                    // The blanket update has to run before the per-VMS loop. The loop's narrower
                    // updates then overwrite it for matched sensors, leaving the default only on
                    // sensors no VMS claimed. In the reverse order the default would overwrite
                    // them all.
                    if (mappedWithMappingTable != null)
                    {
                        command.CommandText = @" Update VideoSensor_VIS  Set VIS_VmsId = " + mappedWithMappingTable.NewId +
                                              @" Where VIS_SourseStreamInfo is not null  And len(VIS_SourseStreamInfo) > 0";
                        command.ExecuteNonQuery();
                    }

                    foreach (VmsInfoWithNewId vmsInfoWithNewId in vmses)
                    {
                        try
                        {
                            InstallHelperUtils.WriteLine(sw, string.Format("Updated vms sensors to vms {0}", vmsInfoWithNewId.NewId));
                            
                            var sourceStreamInfoesB = new StringBuilder();
                            // Builds a quoted, comma-separated IN list with embedded quotes
                            // doubled: cameras with stream info a and b'c give 'a','b''c',.
                            foreach (VmsCamera camera in vmsInfoWithNewId.Vms.VmsCameras)
                            {
                                sourceStreamInfoesB.Append("'" + (camera.SourceStreamInfo ?? string.Empty).Replace("'", "''") + "',");
                            }
                            // A VMS without cameras sends no update; Remove drops the trailing
                            // comma left by the loop.
                            if (sourceStreamInfoesB.Length > 0)
                            {
                                sourceStreamInfoesB.Remove(sourceStreamInfoesB.Length - 1, 1);
                                command.CommandText = @" Update VideoSensor_VIS  Set VIS_VmsId = " + vmsInfoWithNewId.NewId;
                                // For a VAPVerint VMS the stream info is also cut at the first
                                // '@'. With 'cam7@srv', charindex gives 5 and substring from 0 for
                                // 5 characters yields 'cam7'. A value without '@' gives charindex
                                // 0 and becomes empty.
                                if (vmsInfoWithNewId.Vms.VmsGuid == VAPVerint)
                                {
                                    command.CommandText += @" ,VIS_SourseStreamInfo = substring (VIS_SourseStreamInfo,0,charindex('@',VIS_SourseStreamInfo)) ";
                                }
                                command.CommandText += @" Where VIS_SourseStreamInfo in (" + sourceStreamInfoesB.ToString() + ")";
                                command.ExecuteNonQuery();
                                InstallHelperUtils.WriteLine(sw, string.Format("Vms {0} sensors updated.", vmsInfoWithNewId.NewId));

                            }
                        }
                        catch
                        {
                            // A failing VMS is logged and skipped; the remaining VMSs are still
                            // updated.
                            InstallHelperUtils.WriteLine(sw, string.Format("Failed updating Vms {0} sensors.", vmsInfoWithNewId.NewId));
                        }
                    }
                }
            }
            catch
            {
                InstallHelperUtils.WriteLine(sw, "Failed updating Vms Id in mapped sensors");
            }
        }




        /// <summary>
        /// Deletes every sensor of each VAP flagged Depricated through the DeleteVideoSensorAndData
        /// procedure, including sensors with an empty stream info. No transaction is used, so each
        /// deletion stands on its own and earlier deletions remain if a later one fails.
        /// </summary>
        public static void DeleteDepricatedVmsSensors(StreamWriter sw, string dbInstance, string dbUser, string dbPassword, List<VapInfo> vaps)
        {
            InstallHelperUtils.WriteLine(sw, "Deleting depricated vmses sensors. ");
            try
            {
                DbConnection connection = InstallHelperDBUtils.GetConnection(sw, dbInstance, dbUser, dbPassword);
                InstallHelperUtils.WriteLine(sw, "Connection to db created");
                using (DbCommand command = connection.CreateCommand())
                {
                    // One command and one @SensorId parameter are built once and reused; only the
                    // parameter's value changes per sensor.
                    command.CommandType = CommandType.StoredProcedure;
                    command.Connection = connection;
                    command.CommandText = "DeleteVideoSensorAndData";
                    DbParameter sensorId = command.CreateParameter();
                    sensorId.ParameterName = "@SensorId";
                    sensorId.DbType = DbType.Int32;
                    sensorId.Direction = ParameterDirection.Input;
                    command.Parameters.Add(sensorId);


                    foreach (VapInfo vapInfo in vaps)
                    {
                        if (vapInfo.Depricated)
			            {
                            // assignedOnly is false here, so all of the VAP's sensors are
                            // returned, and string.Empty is passed as the database name.
                            IEnumerable<VmsCamera> vapCameras = GetVapCameras(sw, vapInfo.Id, dbInstance, dbUser, dbPassword,
                                                                        string.Empty, false);
                            foreach (VmsCamera camera in vapCameras)
                            {
                                // A failed deletion is logged and the loop moves on to the next
                                // sensor.
                                try
                                {
                                    sensorId.Value = camera.SensorId;
                                    command.ExecuteNonQuery();
                                    InstallHelperUtils.WriteLine(sw, string.Format("Deleted depricated vms sensor {0} - {1}" , camera.SensorId , camera.SourceStreamInfo));
                                }
                                catch 
                                {
                                    InstallHelperUtils.WriteLine(sw, string.Format("Failed deleting depricated vms sensor {0} - {1}" , camera.SensorId , camera.SourceStreamInfo));
                                }
                            }
			            }
                    }
                }
            }
            catch (Exception ex)
            {
                InstallHelperUtils.WriteLine(sw, "Failed deleting depricated vmses sensors. ");
                InstallHelperUtils.WriteLine(sw, ex.ToString());
            }

        }


        

        public static bool UpdateVapSensors(StreamWriter sw, string dbInstance, string dbUser, string dbPassword, List<VapInfo> choppiVaps, List<VmsInfo> choppiVmss)
        {
            // The guard checks the VMS list, not the VAP list: with no VMSs nothing is changed,
            // even if VAPs exist, and true is returned.
            if (choppiVmss == null || choppiVmss.Count == 0)
            {
                return true;
            }
            InstallHelperUtils.WriteLine(sw, "UpdateVapSensors started");
            DbConnection connection = null;
            try
            {
                connection = InstallHelperDBUtils.GetConnection(sw, dbInstance, dbUser, dbPassword);
                InstallHelperUtils.WriteLine(sw, "Connection to db created");
                using (DbTransaction transaction = connection.BeginTransaction())
                {

                    try
                    {

                        InstallHelperUtils.WriteLine(sw, "transaction started");

                        InstallHelperUtils.WriteLine(sw, "Deleting unassignd vap sensors");

                        // Selects VAP sensors whose stream info has length zero. The query runs
                        // through FillTableDuringUpgrade, which takes connection details rather
                        // than the open connection or transaction.
                        var stringB = new StringBuilder();
                        stringB.AppendLine("select VideoSensor_VIS.vis_id");
                        stringB.AppendLine("from VideoSensor_VIS");
                        stringB.AppendLine("join TreeChain_TRE on TreeChain_TRE.SensorId_TRE = VideoSensor_VIS.VIS_ID");
                        stringB.AppendLine("join VideoOutpost_VOP on TreeChain_TRE.videooutpost_tre = VideoOutpost_VOP.vop_id");
                        stringB.AppendLine("where VideoOutpost_VOP.vop_isvap = 1 And  len(VideoSensor_VIS.VIS_SourseStreamInfo) = 0");
                        
                        var table = InstallHelperDBUtils.FillTableDuringUpgrade(sw, stringB.ToString(), dbInstance, dbUser,
                                                    dbPassword);
                        // With no such sensors, no delete command is created.
                        if (table.Rows.Count > 0)
                        {
                            using (DbCommand command = connection.CreateCommand())
                            {
                                command.CommandType = CommandType.StoredProcedure;
                                command.Transaction = transaction;
                                command.CommandText = "DeleteVideoSensorAndData";
                                DbParameter sensorId = command.CreateParameter();
                                sensorId.ParameterName = "@SensorId";
                                sensorId.DbType = DbType.Int32;
                                sensorId.Direction = ParameterDirection.Input;
                                command.Parameters.Add(sensorId);
                                foreach (DataRow row in table.Rows)
                                {
                                    // The (int) cast needs vis_id to be an int column; anything
                                    // else throws and rolls the transaction back.
                                    int chsenosrid = (int) row["vis_id"];
                                    sensorId.Value =chsenosrid ;
                                    command.ExecuteNonQuery();
                                    InstallHelperUtils.WriteLine(sw,string.Format("Deleted sensor {0}",chsenosrid));
                                }
                                
                            }
                        }
                        
                        const string nullVapId = "select VAP_AgentId from VIAgentProxy_VAP where VAP_Host = '0.0.0.0' And VAP_Port = 0";
                        table = InstallHelperDBUtils.FillTableDuringUpgrade(sw, nullVapId, dbInstance, dbUser,
                                                    dbPassword);
                        int vapId;
                        if (table != null && table.Rows.Count > 0 &&
                            int.TryParse(table.Rows[0]["VAP_AgentId"].ToString(), out vapId)
                            && choppiVaps != null && choppiVaps.Count > 0)
                        {
                            stringB.Clear();
                            stringB.AppendLine("Update TreeChain_TRE");
                            stringB.AppendLine("Set VideoOutpost_TRE = " + vapId );
                            stringB.AppendLine("Where VideoOutpost_TRE In");
                            // Builds the id list: VAPs with ids 3 and 7 give (3,7). choppiVaps has
                            // at least one entry here, so removing the last character strips a
                            // comma.
                            var vapIdsB = new StringBuilder();
                            vapIdsB.Append("(");
                            foreach (VapInfo vap in choppiVaps)
                            {
                                vapIdsB.Append(vap.Id.ToString());
                                vapIdsB.Append(",");
                            }
                            vapIdsB = vapIdsB.Remove(vapIdsB.Length - 1, 1);
                            vapIdsB.Append(")");
                            stringB.Append(vapIdsB.ToString());
                            using (DbCommand command = connection.CreateCommand())
                            {
                                command.CommandType = CommandType.Text;
                                command.Transaction = transaction;
                                command.CommandText = stringB.ToString();
                                command.ExecuteNonQuery();
                            }

                            sw.WriteLine(string.Format("Updated vap sensors in TreeChain_TRE to null vap {0}",vapId));

                            InstallHelperUtils.WriteLine(sw, "Deleted old vaps");
                            // Outposts are deleted only after TreeChain_TRE has been re-pointed,
                            // so no tree row still references the ids passed to
                            // DeleteVideoOutpostAndData. Every VAP in choppiVaps is deleted,
                            // deprecated ones included.
                            using (DbCommand command = connection.CreateCommand())
                            {
                                command.CommandType = CommandType.StoredProcedure;
                                command.Transaction = transaction;
                                command.CommandText = "DeleteVideoOutpostAndData";
                                DbParameter vapIdParameter = command.CreateParameter();
                                vapIdParameter.ParameterName = "@VIAgent_Id";
                                vapIdParameter.DbType = DbType.Int32;
                                vapIdParameter.Direction = ParameterDirection.Input;
                                command.Parameters.Add(vapIdParameter);
                                foreach (VapInfo vapInfo in choppiVaps)
                                {
                                    vapIdParameter.Value = vapInfo.Id;
                                    command.ExecuteNonQuery();
                                    InstallHelperUtils.WriteLine(sw, string.Format("Deleted vap {0}. host: {1}, port: {2}",vapInfo.Id,vapInfo.Host,vapInfo.Port));
                                }
                                
                            }
                            
                        }
                        
                        // Reached whether or not the placeholder VAP was found; true is returned
                        // in both cases.
                        transaction.Commit();
                        InstallHelperUtils.WriteLine(sw, "transaction commited");
                        return true;
                    }

                    catch (Exception ex)
                    {
                        InstallHelperUtils.WriteLine(sw, "exception while preforming transaction. ", ex);
                        InstallHelperUtils.WriteLine(sw, "Transaction failed rolling back.");
                        transaction.Rollback();
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
               InstallHelperUtils.WriteLine(sw, "UpdateVapSensors finished");
            }
        }
        

        /// <summary>
        /// Returns as VmsCamera objects the sensors linked through TreeChain_TRE with
        /// SensorType_TRE = 1 to outpost vapId, provided that outpost is marked as a VAP. Returns
        /// null, not an empty list, when the query or a cast fails.
        /// </summary>
        private static IEnumerable<VmsCamera> GetVapCameras(StreamWriter sw, int vapId, string dbInstance, string dbUser, string dbPassword,
            string dbName, bool assignedOnly)
        {
            try
            {

                string vapCamerassql =
                    " SELECT VideoSensor_VIS.VIS_SourseStreamInfo,vis_id,SensorType_TRE,VideoOutpost_TRE "
                    + " From VideoSensor_VIS "
                    + " Join TreeChain_TRE on TreeChain_TRE.SensorId_TRE = VideoSensor_VIS.VIS_ID AND TreeChain_TRE.SensorType_TRE = 1 "
                    + " join VideoOutpost_VOP on TreeChain_TRE.VideoOutpost_TRE = VOP_Id "
                    + " Where VideoOutpost_VOP.Vop_Id = " + vapId
                    + " AND vop_isvap = 1 ";

                // With assignedOnly, only sensors whose stream info has a non-zero length are
                // kept; the base query ends with a space, so the appended clause joins correctly.
                if (assignedOnly)
                {
                    vapCamerassql += "And  len(VideoSensor_VIS.VIS_SourseStreamInfo) > 0";
                }
                DataTable vapCameras = InstallHelperDBUtils.FillTable(sw, vapCamerassql, dbInstance, dbUser, dbPassword, dbName);
                var cameras = new List<VmsCamera>();
                // The (int) casts need vis_id, VideoOutpost_TRE and SensorType_TRE to be int
                // columns; any other type throws and the whole call returns null.
                foreach (DataRow r in vapCameras.Rows)
                {
                    cameras.Add(new VmsCamera
                    {
                        SourceStreamInfo = r["VIS_SourseStreamInfo"].ToString().Trim(),
                        SensorId = (int)r["vis_id"],
                        AgentId = (int)r["VideoOutpost_TRE"],
                        SensorType = (int)r["SensorType_TRE"]
                    });
                }
                return cameras;
            }
            catch (Exception ex)
            {
                InstallHelperUtils.WriteLine(sw, string.Format("Failed Retrieving vap cameras for vap {0}", vapId.ToString()), ex);
                return null;
            }
        }

        /// <summary>
        /// Builds a VmsInfo from the vms_vms columns. The type text picks the edition, and the
        /// edition and authentication feed both the XML and the work mode. VmsInMappingTable is set
        /// because the record comes from that table.
        /// </summary>
        private static VmsInfo GetVmsInfoFromChoppiVmsTable(string host, int port, Guid guid, string user,
                                                            string password,string choppiVmsType, string choppiVmsConfig)
        {
            string edition = string.Empty;

            bool windowsAuthentication = false;
            string domain = string.Empty;

            // choppiVmsType is trimmed and compared ignoring case, as GetPluginGuidByName does.
            // "genetec" gives Omnicast, but "genetecsc" gives Security Center. The same applies
            // to "onssics".
            if (guid == VAPGenetec)
            {
                if (string.Equals(choppiVmsType, "genetec", StringComparison.OrdinalIgnoreCase))
                {
                    edition = "Omnicast";
                }
                else
                {
                    edition = "Security Center";
                }
            }
            else if (guid == VAPMilestone)
            {
                edition = "Milestone XProtect Corporate";
                // The edition is fixed to a text that GetWorkMode does not match with its
                // Enterprise/Professional check, so every VAPMilestone row from vms_vms gets
                // HTTPS, whatever authentication the configuration holds.
                GetMilestoneAdditionalParams(choppiVmsConfig, out windowsAuthentication,out domain);
            }
            else if (guid == VAPONSSI)
            {
                if (string.Equals(choppiVmsType, "onssics", StringComparison.OrdinalIgnoreCase))
                {
                    edition = "Ocularis IS/CS";
                }
                else
                {
                    edition = "Ocularis ES";
                }
            }
            // Passes the option text that matches windowsAuthentication; domain stays empty except
            // for VAPMilestone.
            string configuration = GetVmsParamsXml(guid, host, port, user, password, edition, domain, windowsAuthentication ? "Windows Authentication" : "Basic Authentication");
            var vmsInfo = new VmsInfo
            {
                Host = host,
                Port = port,
                User = user,
                Password = password,
                VmsGuid = guid,
                Configuration = configuration,
                VmsName = GetVmsNameAddressStringByGuid(guid, edition,host),
                Edition = edition,
                WindowsAuthentication = windowsAuthentication,
                VmsInMappingTable = true
            };
            vmsInfo.WorkMode = GetWorkMode(vmsInfo);
            return vmsInfo;

        }

        /// <summary>
        /// Scans the raw configuration text without an XML parser. For each key it finds the key
        /// case-insensitively and takes the text between the next two double quotes. For Network
        /// Domain="corp", paramStart points at c, paramEnd at the closing quote, and domain becomes
        /// corp.
        /// </summary>
        private static void GetMilestoneAdditionalParams(string choppiVmsConfiguration, out bool windowsAutentication, out string domain)
        {
             domain = string.Empty;
             windowsAutentication = false;
            int paramStart,paramEnd;
            // Positions found in the lower-cased copy are used to index the original, so the
            // extracted value keeps its original casing.
            string xmlLower = choppiVmsConfiguration.ToLower();
            if (xmlLower.Contains("network domain"))
            {
                paramStart = choppiVmsConfiguration.IndexOf('\"', xmlLower.IndexOf("network domain")) + 1;
                paramEnd = choppiVmsConfiguration.IndexOf('\"',paramStart );
                // The value must be at least two characters long; a one-character or empty value
                // is ignored and the default is kept.
                if (paramEnd - paramStart > 1)
                {
                    domain = choppiVmsConfiguration.Substring(paramStart, paramEnd - paramStart);
                }
            }
             
            if (xmlLower.Contains("iswinauthentication"))
            {
                paramStart = choppiVmsConfiguration.IndexOf('\"', xmlLower.IndexOf("iswinauthentication")) + 1;
                paramEnd = choppiVmsConfiguration.IndexOf('\"', paramStart);
                if (paramEnd - paramStart > 1)
                {
                    // TryParse sets windowsAutentication to false when the text is not a valid
                    // bool, such as yes.
                    bool.TryParse(choppiVmsConfiguration.Substring(paramStart, paramEnd - paramStart), out windowsAutentication);
                }
            }
        }
        /// <summary>
        /// Picks the CommunicationMethod from the plugin Guid and, for VAPGenetec, VAPMilestone and
        /// VAPONSSI, from a case-insensitive substring of Edition; any other plugin gets RTSP. For
        /// VAPMilestone, the Enterprise/Professional edition gives SecureRTSP with Windows
        /// authentication and RTSP without it, and any other edition gives HTTPS. Edition must not
        /// be null for those three plugins, because ToLower is called on it.
        /// </summary>
        private static int GetWorkMode(VmsInfo vmsInfo)
        {
            if (vmsInfo.VmsGuid == VAPVerint)
            {
                return (int)DigitalZoom.Vaps.Common.DataContracts.V4.CommunicationMethod.RTSP;
            }
            if (vmsInfo.VmsGuid == VAPGenetec)
            {
                if (vmsInfo.Edition.ToLower().Contains("omnicast"))
                {
                    return (int)DigitalZoom.Vaps.Common.DataContracts.V4.CommunicationMethod.RTSP;
                }
                else
                {
                    return (int)DigitalZoom.Vaps.Common.DataContracts.V4.CommunicationMethod.SecureRTSP;
                }
            }
            if (vmsInfo.VmsGuid == VAPMilestone)
            {
                if (vmsInfo.Edition.ToLower().Contains("milestone xprotect enterprise/professional"))
                {
                    if (vmsInfo.WindowsAuthentication)
                    {
                        return (int)DigitalZoom.Vaps.Common.DataContracts.V4.CommunicationMethod.SecureRTSP;
                    }
                    return (int)DigitalZoom.Vaps.Common.DataContracts.V4.CommunicationMethod.RTSP;
                }
                else
                {
                    return (int)DigitalZoom.Vaps.Common.DataContracts.V4.CommunicationMethod.HTTPS;
                }
            }
            if (vmsInfo.VmsGuid == VAPONSSI)
            {
                if (vmsInfo.Edition.ToLower().Contains("ocularis es"))
                {
                    return (int)DigitalZoom.Vaps.Common.DataContracts.V4.CommunicationMethod.SecureRTSP;
                }
                else
                {
                    return (int)DigitalZoom.Vaps.Common.DataContracts.V4.CommunicationMethod.RTSP;
                }
            }
            return (int)DigitalZoom.Vaps.Common.DataContracts.V4.CommunicationMethod.RTSP;
        }


        private static string GetVmsNameAddressStringByGuid(Guid pluginGuid, string edition, string address)
        {
            string name = string.Empty;
            if (pluginGuid == VAPVerint)
            {
                name = "Nextiva";
            }
            else if (pluginGuid == VAPDVTel)
            {
                name = "Dvtel";
            }
            else if (pluginGuid == VAPGenetec)
            {
                if (edition.ToLower().Contains("omnicast"))
                {
                    name = "Omnicast";

                }
                else
                {
                    name = "Security Center";
                }
            }
            else if (pluginGuid == VAPMilestone)
            {
                name = "Milestone XProtect";
            }
            else if (pluginGuid == VAPONSSI)
            {
                name = "Ocularis";
            }
            else if (pluginGuid == VAPValnebex)
            {
                name = "Valnebex";
            }
            else
            {
                name = GetVmsNameByGuid(pluginGuid);
            } 
            if (!string.IsNullOrWhiteSpace(address))
            {
                return name + "@" + address;
            }

            return name;
        }

        /// <summary>
        /// Maps the vms_vms type text to a plugin Guid after lower-casing it, without trimming,
        /// since the caller trims. Two case labels lead to VAPGenetec and two to VAPONSSI. Anything
        /// else, including an empty string, gives Guid.Empty, and a null name would throw on
        /// ToLower.
        /// </summary>
        private static Guid GetPluginGuidByName(string name)
        {
            switch (name.ToLower())
            {
                case "cisco":
                    return VAPCisco;
                case "genetecsc":
                case "genetec":
                    return VAPGenetec;
                case "milestone":
                    return VAPMilestone;
                case "onssies":
                case "onssics":
                    return VAPONSSI;
                default:
                    return Guid.Empty;
            }

        }

        /// <summary>
        /// Public lookup from a plugin Guid to a short display name; an unknown Guid, Guid.Empty
        /// included, gives an empty string.
        /// </summary>
        public static string GetVmsNameByGuid(Guid guid)
        {
            if (guid == VAPSonyPTZ)
            {
                return "Sony PTZ";
            }
            if (guid == VAPVerint)
            {
                return "Verint";
            }
            if (guid == VAPCisco)
            {
                return "Cisco";
            }
            if (guid == VAPDVTel)
            {
                return "DVTel";
            }
            if (guid == VAPGenetec)
            {
                return "Genetec";
            }
            if (guid == VAPMilestone)
            {
                return "Milestone";
            }
            if (guid == VAPONSSI)
            {
                return "OnSSI";
            }
            if (guid == VAPValnebex)
            {
                return "Valnebex";
            }
            if (guid == VAPFilePlugin)
            {
                return "File Plugin";
            }
            return string.Empty;
        }

        /// <summary>
        /// Parses the VAP configuration XML into a dictionary of Parameter Name and Value
        /// attributes from the first PluginParameters element in the VAP namespace. It sets
        /// passwordEncrypted from a ParameterTemplate that has an attribute reading password.
        /// Malformed or empty XML, or a duplicate name, makes it log and return null, and
        /// FillVapInfo then skips the VAP.
        /// </summary>
        private static Dictionary<string, string> GetVapParametersFromConfigXml(StreamWriter sw, string configXml, out bool passwordEncrypted)
        {
            passwordEncrypted = false;
            var result = new Dictionary<string, string>();
            try
            {
                sw.WriteLine("Parsing vap config Xml");
                XDocument document = XDocument.Parse(configXml);

                const string vapNs = "http://www.cynorel.com/VAP";
                XNamespace ns = vapNs;
                XElement parameterElement = document.Descendants(ns + "PluginParameters").FirstOrDefault();
                if (parameterElement != null)
                {


                    IEnumerable<XElement> parameters = parameterElement.Descendants(ns + "Parameter");
                    if (parameters != null)
                    {
                        foreach (XElement element in parameters)
                        {
                            XAttribute nameAttribute = element.Attributes("Name").FirstOrDefault();
                            XAttribute valueAttribute = element.Attributes("Value").FirstOrDefault();
                            if (nameAttribute != null && valueAttribute != null)
                            {
                                // Dictionary.Add throws on a repeated Name, so two Parameter
                                // elements with the same name send the whole VAP to the catch and
                                // to null. Parameters missing either attribute are skipped.
                                result.Add(nameAttribute.Value, valueAttribute.Value);
                            }
                        }
                    }
                }
                IEnumerable<XElement> parameterTemplates = document.Descendants(ns + "ParameterTemplate");
                if (parameterTemplates != null)
                {
                    foreach (XElement element in parameterTemplates)
                    {
                        // A template matches through any attribute whose value is password in any
                        // letter case, whichever attribute that is.
                        IEnumerable<XAttribute> immediateChildAttribute = element.Attributes().Where(a => a.Value.ToLower() == "password".ToLower());

                            if (immediateChildAttribute != null && immediateChildAttribute.Any())
                            {

                                IEnumerable<XAttribute> encryptedAttributes = element.Attributes().Where(a => a.Name.LocalName.ToLower() == "encrypted".ToLower());
                                bool tempBool;
                                // A missing or non-bool encrypted attribute means not encrypted.
                                // With several password templates, the last one processed decides
                                // the flag.
                                if (encryptedAttributes == null || !encryptedAttributes.Any() || !bool.TryParse(encryptedAttributes.First().Value, out tempBool))
                                {
                                    passwordEncrypted = false;
                                }
                                else
                                {
                                    passwordEncrypted = tempBool;
                                }
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                InstallHelperUtils.WriteLine(sw, "Failed parsing vap config Xml ", ex);
                return null;
            }
            return result;
        }

        /// <summary>
        /// Builds the Params XML for a vms_vms row: a plugin-specific set of Param elements
        /// followed by User and Password. Plugins without a branch, such as VAPValnebex, get only
        /// User and Password. The result becomes VmsInfo.Configuration, whose exact text
        /// UpdateChoppiVms later uses to find the inserted row.
        /// </summary>
        private static string GetVmsParamsXml(Guid pluginGuid, string address, int port, string user, string password,string edition, string domain, string authentication)
        {
            var vmsConfigXml = new XDocument(new XDeclaration("1.0", "utf-8", null));
            var root = new XElement("Params");

            if (pluginGuid == VAPVerint)
            {
                root.Add(CreateElement("Nextiva Server Address", address));
                root.Add(CreateElement("Nextiva Server Port", port.ToString()));
            }
            else if (pluginGuid == VAPGenetec)
            {
                root.Add(CreateElement("Genetec Server Address", address));
                root.Add(CreateElement("Genetec Server Port", port.ToString()));
                root.Add(CreateElement("Genetec Server Edition", edition));
            }
            else if (pluginGuid == VAPMilestone)
            {
                root.Add(CreateElement("Image Server Address", address));
                root.Add(CreateElement("Image Server Port", port.ToString()));
                root.Add(CreateElement("XProtect Edition", edition, new[] { "Milestone XProtect Enterprise/Professional", "Milestone XProtect Corporate" }));
                root.Add(CreateElement("Authentication", authentication, new[] { "Basic Authentication", "Windows Authentication" }));
                root.Add(CreateElement("Domain", domain));
            }
            else if (pluginGuid == VAPONSSI)
            {
                root.Add(CreateElement("Image Server Address", address));
                root.Add(CreateElement("Image Server Port", port.ToString()));
                root.Add(CreateElement("OnSSI Edition", edition, new[] { "Ocularis IS/CS", "Ocularis ES" }));
            }
            else if (pluginGuid == VAPCisco)
            {
                root.Add(CreateElement("VSOM Address", address));
                root.Add(CreateElement("VSOM Port", port.ToString()));
            }
            // In this overload User and Password are always written; an empty value gives a Param
            // with a Name and no Value attribute, e.g. <Param Name="Password" />.
            if (!string.IsNullOrEmpty(user))
            {
                root.Add(CreateElement("User", user));
            }
            else
            {
                root.Add(CreateElement("User", null));
            }
            if (!string.IsNullOrEmpty(password))
            {
                root.Add(CreateElement("Password", password));
            }
            else
            {
                root.Add(CreateElement("Password", null));
            }
            vmsConfigXml.Add(root);
            // XDocument.ToString leaves out the XML declaration, so the returned text starts at
            // the Params element.
            return vmsConfigXml.ToString();
        }
        
        /// <summary>
        /// Rebuilds the Params XML from a VAP parameter dictionary, copying only the keys known for
        /// the plugin, and returns the values VmsInfo needs through out parameters. Missing keys
        /// leave the defaults set at the top: empty strings, port 0 and no Windows authentication.
        /// Unlike the other overload, User and Password elements appear only when their keys exist.
        /// </summary>
        private static string GetVmsParamsXml(Guid pluginGuid, Dictionary<string,string> parameters, bool vmsPaswordEncrypted, out string vmsAddress,  out int vmsPort, out string user, out string password, out string edition, out bool windowsAuthentication)
        {
            vmsAddress = string.Empty;
            vmsPort = 0;
            user = string.Empty;
            password = string.Empty;
            edition = string.Empty;
            windowsAuthentication = false;
            var vmsConfigXml = new XDocument(new XDeclaration("1.0", "utf-8", null));
            var root = new XElement("Params");

            if (pluginGuid == VAPVerint)
            {
                if (parameters.ContainsKey("Nextiva Server Address"))
                {
                    root.Add(CreateElement("Nextiva Server Address", parameters["Nextiva Server Address"]));
                    vmsAddress = parameters["Nextiva Server Address"];
                }
                if (parameters.ContainsKey("Nextiva Server Port"))
                {
                    root.Add(CreateElement("Nextiva Server Port", parameters["Nextiva Server Port"]));
                    // An unparsable port leaves vmsPort at 0, which later keeps
                    // FillVmsInfoFromVaps from adding the VMS.
                    int.TryParse(parameters["Nextiva Server Port"],out vmsPort);
                }
            }
            else if (pluginGuid == VAPGenetec)
            {
                if (parameters.ContainsKey("Genetec Server Address"))
                {
                    root.Add(CreateElement("Genetec Server Address", parameters["Genetec Server Address"]));
                    vmsAddress = parameters["Genetec Server Address"];
                }
                if (parameters.ContainsKey("Genetec Server Port"))
                {
                    root.Add(CreateElement("Genetec Server Port", parameters["Genetec Server Port"]));
                    int.TryParse(parameters["Genetec Server Port"],out vmsPort);
                }
                if (parameters.ContainsKey("Genetec Server Edition"))
                {
                    root.Add(CreateElement("Genetec Server Edition", parameters["Genetec Server Edition"]));
                    edition = parameters["Genetec Server Edition"];
                }
            }
            else if (pluginGuid == VAPMilestone)
            {
                if (parameters.ContainsKey("Image Server Address"))
                {
                    root.Add(CreateElement("Image Server Address", parameters["Image Server Address"]));
                    vmsAddress = parameters["Image Server Address"];
                }
                if (parameters.ContainsKey("Image Server Port"))
                {
                    root.Add(CreateElement("Image Server Port", parameters["Image Server Port"]));
                    int.TryParse(parameters["Image Server Port"],out vmsPort);
                }
                if (parameters.ContainsKey("XProtect Edition"))
                {
                    root.Add(CreateElement("XProtect Edition", parameters["XProtect Edition"], new[] { "Milestone XProtect Enterprise/Professional", "Milestone XProtect Corporate" }));
                    edition = parameters["XProtect Edition"];
                }
                if (parameters.ContainsKey("Authentication"))
                {
                    root.Add(CreateElement("Authentication", parameters["Authentication"], new[] { "Basic Authentication", "Windows Authentication" }));
                    // Any Authentication value containing windows authentication, in any case,
                    // turns the flag on; the raw value is still written as given.
                    if(parameters["Authentication"].ToLower().Contains("windows authentication"))
                    {
                        windowsAuthentication = true;
                    }
                }
                // Domain is copied into the XML but is not returned through an out parameter.
                if (parameters.ContainsKey("Domain"))
                {
                    root.Add(CreateElement("Domain", parameters["Domain"]));
                }
            }
            else if (pluginGuid == VAPONSSI)
            {
                if (parameters.ContainsKey("Image Server Address"))
                {
                    root.Add(CreateElement("Image Server Address", parameters["Image Server Address"]));
                    vmsAddress = parameters["Image Server Address"];
                }
                if (parameters.ContainsKey("Image Server Port"))
                {
                    root.Add(CreateElement("Image Server Port", parameters["Image Server Port"]));
                    int.TryParse(parameters["Image Server Port"], out vmsPort);
                }
                if (parameters.ContainsKey("OnSSI Edition"))
                {
                    root.Add(CreateElement("OnSSI Edition", parameters["OnSSI Edition"], new[] { "Ocularis IS/CS", "Ocularis ES" }));
                    edition = parameters["OnSSI Edition"];
                }
            }
            else if (pluginGuid == VAPValnebex)
            {
                // Only the address is read for VAPValnebex, so vmsPort stays 0 for it.
                if (parameters.ContainsKey("NucleusIP"))
                {
                    root.Add(CreateElement("NucleusIP", parameters["NucleusIP"]));
                    vmsAddress = parameters["NucleusIP"];
                }
                
            }
            else if (pluginGuid == VAPCisco)
            {
                if (parameters.ContainsKey("VSOM Address"))
                {
                    root.Add(CreateElement("VSOM Address", parameters["VSOM Address"]));
                    vmsAddress = parameters["VSOM Address"];
                }
                if (parameters.ContainsKey("VSOM Port"))
                {
                    root.Add(CreateElement("VSOM Port", parameters["VSOM Port"]));
                    int.TryParse(parameters["VSOM Port"], out vmsPort);
                }
            }
            

           
            if (parameters.ContainsKey("User"))
            {
                if (!string.IsNullOrEmpty(parameters["User"]))
                {
                    root.Add(CreateElement("User", parameters["User"]));
                    user = parameters["User"];
                }
                else
                {
                    root.Add(CreateElement("User", null));
                }
            }
            if (parameters.ContainsKey("Password"))
            {
                if (!string.IsNullOrEmpty(parameters["Password"]))
                {
                    // For VAPMilestone and VAPONSSI with the encrypted flag set, the stored text
                    // is Base64-decoded and read as UTF-8; text that is not valid Base64 is used
                    // as is. Other plugins keep the value unchanged even when the flag is set. The
                    // resulting text goes into both the XML and the password out parameter.
                    if (vmsPaswordEncrypted && (pluginGuid == VAPMilestone || pluginGuid == VAPONSSI))
                    {
                        try
                        {
                            byte[] encryptedPassword = Convert.FromBase64String(parameters["Password"]);
                            password = System.Text.Encoding.UTF8.GetString(encryptedPassword);
                        }
                        catch
                        {
                            password = parameters["Password"];
                        }
                    }
                    else
                    {
                        password = parameters["Password"];
                    }
                    root.Add(CreateElement("Password", password));
                
                }
                else
                {
                    root.Add(CreateElement("Password", null));
                }
            }
            vmsConfigXml.Add(root);
            return vmsConfigXml.ToString();
        }
        /// <summary>
        /// Creates one Param element with a Name attribute and, unless value is null, a Value
        /// attribute. It adds one Option child with a Value attribute per option, so the
        /// Authentication element lists both allowed texts.
        /// </summary>
        private static XElement CreateElement(string name, string value, IEnumerable<string> options = null)
        {
            var element = new XElement("Param");
            element.Add(new XAttribute("Name", name));
            if (value != null)
            {
                element.Add(new XAttribute("Value", value));
            }
            if (options != null)
            {
                foreach (string option in options)
                {
                    var optionElement = new XElement("Option");
                    optionElement.Add(new XAttribute("Value", option));
                    element.Add(optionElement);
                }
            }
            return element;
        }


        public static readonly Guid DigitalInput_Rule = new Guid("E3085E20-8B0A-49e6-813C-8F644719DD48");

        public static readonly Guid MR_Rule = new Guid("CA00B9FA-D29C-4335-9D4C-0234CA32347B");
        public static readonly Guid NMR_Rule = new Guid("A8824692-A9B2-4DC3-B1F6-6760B919E69E");

        public static readonly Guid VMDPTZ_VehicleCrossingLine = new Guid("FC69386E-0ED0-4ad5-BCC9-C217839326B3");    // PTZ
        public static readonly Guid VMD_VehicleCrossingLine = new Guid("A2C850C6-9984-49d6-BD99-B45505558441");
        public static readonly Guid VMDPTZ_PersonCrossingLine = new Guid("2663CF00-F548-40c4-91F4-2B4957ADCA24");     // PTZ  
        public static readonly Guid VMD_PersonCrossingLine = new Guid("14C37FDC-7C5A-4b3c-9577-7EB8E81AF20C");
        public static readonly Guid ViTrack_Rule = new Guid("0B6E8AA7-279E-4017-AF6F-B8F60C17823C");

        public static readonly Guid Behavior_PersonTailgating = new Guid("0E4E5113-873A-4c9d-87E5-EED67A85D803");   // Tailgate Detection
        public static readonly Guid Behavior_VehicleTailgating = new Guid("20951C44-D981-47dc-84AE-AD54962036F8");   // Tailgate Detection
        public static readonly Guid Count_People = new Guid("47A5B4A9-9C2F-4a8b-9569-E30D2ABE4F4F");
        public static readonly Guid Count_Vehicle = new Guid("32B8C867-3AE2-4542-863B-7D960BD435C4");

	}
}
