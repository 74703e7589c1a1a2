/*
 * Moves object-counter statistics events from the events table into the statistics data table
 * during an upgrade. ConvertStatisticsEvents reads the matching event rows, parses each row's XML
 * track data into a StatisticRuleData record, and passes the list to UpdateStatisticsEvents, which
 * inserts the records through commands whose parameters AddParameter builds. Errors are caught,
 * written to the StreamWriter and, when an issues list is given, added as migration issues. The
 * instance, user and password are passed unchanged to each InstallHelperDBUtils call.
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
    public class EventsConverter
    {
        public static void ConvertStatisticsEvents(StreamWriter sw, string instance, string user, string password, List<MigrationIssueInfo> issues)
        {
            InstallHelperUtils.WriteLine(sw, "ConvertStatisticsEvents started");

            DataTable dt = null;

            try
            {
                // The join keeps only events whose rule uses the object-counter algorithm; the
                // algorithm id is placed into the query as a quoted literal.
                string cmd = "Select * From Events_EVS Join SensorRule_SRL on Events_EVS.EVS_RuleId = SensorRule_SRL.SRL_Id Where SensorRule_SRL.SRL_AlgorithmId = '"
                             + RuleConverter.ObjectCounterRuleType + "'";
                dt = InstallHelperDBUtils.FillTableDuringUpgrade(sw, cmd, instance, user, password);
            }
            catch (Exception ex)
            {
                // If the query fails, the method returns here, so no statistics records are
                // inserted at all.
                InstallHelperUtils.WriteLine(sw, "failed Retrieving statistics events", ex);
                if (issues != null)
                {
                    issues.Add(new MigrationIssueInfo("Events converted as Statistics events", "Failed Retrieving statistics events"));
                }
                return;
            }

            List<StatisticRuleData> statisticsRulesData = new List<StatisticRuleData>();
            int totalStatisticsEvents = 0;

            // If the table is null, the list stays empty; UpdateStatisticsEvents then opens a
            // connection, commits an empty transaction and returns true.
            if (dt != null)
            {
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();

                foreach (DataRow row in dt.Rows)
                {
                    // Declared outside the try so the catch can name the rule; it stays empty if
                    // the failure comes before SRL_Name is read, such as a rule id that is not a
                    // valid uint.
                    string rowName = string.Empty;

                    try
                    {
                        // These defaults are kept when an attribute is missing, and the record is
                        // still added with them.
                        DateTime startDate = DateTime.MinValue;
                        DateTime endDate = DateTime.MinValue;
                        int StatisticsValue = 0;
                        uint ruleId = uint.Parse(row["EVS_RuleId"].ToString());
                        rowName = row["SRL_Name"].ToString();
                        // The cast throws when the column holds DBNull, and decoding as ASCII
                        // happens before the XML parse; either failure drops only this row.
                        byte[] bytes = (byte[])row["EVS_TrackData"];
                        XDocument doc = XDocument.Parse(asciiEncoding.GetString(bytes));

                        if (doc.Descendants() != null && doc.Descendants().Any())
                        {
                            // Only the attributes of the first element in document order, the
                            // root, are read. For example, a root with CountValue="5" yields Value
                            // 5. Other attributes and child elements are ignored.
                            foreach (var attribute in doc.Descendants().First().Attributes())
                            {
                                if (attribute.Name == "StartTime")
                                {
                                    // A time parsed without zone information is treated as local
                                    // machine time and shifted to UTC.
                                    startDate = DateTime.Parse(attribute.Value);
                                    startDate = TimeZoneInfo.ConvertTimeToUtc(startDate);
                                }
                                else if (attribute.Name == "EndTime")
                                {
                                    endDate = DateTime.Parse(attribute.Value);
                                    endDate = TimeZoneInfo.ConvertTimeToUtc(endDate);
                                }
                                else if (attribute.Name == "CountValue")
                                {
                                    StatisticsValue = int.Parse(attribute.Value);
                                    totalStatisticsEvents += StatisticsValue;
                                }
                            }
                        }

                        // Each event row that parses without an exception yields exactly one
                        // record.
                        statisticsRulesData.Add(new StatisticRuleData { RuleName = rowName, RuleId = ruleId, StartDate = startDate, EndDate = endDate, Value = StatisticsValue });
                    }
                    catch (Exception ex)
                    {
                        // A failing row is logged and reported, and the loop moves on to the next
                        // row.
                        string message = string.Format("Failed retrieving statistics event for rule '{0}'", rowName);
                        if (issues != null)
                        {
                            issues.Add(new MigrationIssueInfo("Events converted as Statistics events", message));
                        }
                        InstallHelperUtils.WriteLine(sw, message, ex);
                    }
                }
            }

            InstallHelperUtils.WriteLine(sw, "ConvertStatisticsEvents finished");

            // An insert failure is logged and also recorded in the issues list.
            if (!UpdateStatisticsEvents(statisticsRulesData, sw, instance, user, password) && issues != null)
            {
                issues.Add(new MigrationIssueInfo("Events converted as Statistics events", "Failed inserting statistics events"));
            }
        }

        /// <summary>
        /// Inserts all records in one transaction, so either every record is stored or none is.
        /// Returns false when the connection, the transaction or any insert fails; a failed insert
        /// rolls back every record.
        /// </summary>
        private static bool UpdateStatisticsEvents(List<StatisticRuleData> statisticsRulesData, StreamWriter sw, string instance, string user, string password)
        {
            InstallHelperUtils.WriteLine(sw, "UpdateStatisticsEvents started");

            // Declared outside the try so the finally block can close the connection even when the
            // transaction or an insert fails.
            DbConnection conn = null;

            // Only the two catch blocks set this to false.
            bool retValue = true;

            try
            {
                conn = InstallHelperDBUtils.GetConnection(sw, instance, user, password);
                InstallHelperUtils.WriteLine(sw, "Connection to db created");

                using (DbTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        InstallHelperUtils.WriteLine(sw, "transaction started");

                        foreach (var row in statisticsRulesData)
                        {
                            // STA_Type is fixed at 0 for every migrated record. The other values
                            // go in as parameters, bound by position: the connection is OleDb.
                            string query = "Insert into StatisticsData_STA (STA_RuleId, STA_StartTime, STA_EndTime, STA_Type, STA_Value) values (?, ?, ?, 0, ?)";

                            // A new command is made for each record, and each one is enlisted in
                            // tran so its insert is part of the same commit or rollback.
                            using (DbCommand comm = conn.CreateCommand())
                            {
                                comm.Transaction = tran;
                                comm.CommandText = query;
                                comm.CommandType = CommandType.Text;
                                // The AddParameter calls must follow the placeholder order: rule
                                // id, start, end, value. RuleId is widened to long so every uint
                                // fits, for example 4294967295 stays positive.
                                AddParameter(comm, "@ruleId", (long)row.RuleId);
                                AddParameter(comm, "@startTime", row.StartDate);
                                AddParameter(comm, "@endTime", row.EndDate);
                                AddParameter(comm, "@value", row.Value);
                                comm.ExecuteNonQuery();
                            }

                            InstallHelperUtils.WriteLine(sw, string.Format("Inserted statistics event for rule {0} - {1}. Start time: {2}, End time: {3}, Value: {4}",
                                                row.RuleId, row.RuleName, row.StartDate, row.EndDate, row.Value));
                        }

                        // Reached only after every insert succeeded.
                        tran.Commit();

                        InstallHelperUtils.WriteLine(sw, "transaction commited");
                    }
                    catch (Exception ex)
                    {
                        InstallHelperUtils.WriteLine(sw, "exception while preforming transaction. ", ex);
                        InstallHelperUtils.WriteLine(sw, "Transaction failed rolling back.");
                        retValue = false;
                        // Rollback removes the inserts already run in this transaction, so an
                        // error on the third record also discards the first two.
                        tran.Rollback();
                    }
                }
            }
            catch (Exception op)
            {
                // Handles failures to connect or to begin the transaction, and anything rethrown
                // from the inner block; in these cases nothing is committed.
                InstallHelperUtils.WriteLine(sw, "UpdateStatisticsEvents failed ", op);
                retValue = false;
            }
            finally
            {
                // conn is still null when GetConnection threw.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }

            InstallHelperUtils.WriteLine(sw, "UpdateStatisticsEvents finished");

            return retValue;
        }

        private static void AddParameter(DbCommand comm, string name, object value)
        {
            // Creating the parameter through the command gives the provider's own parameter type;
            // its data type is taken from the runtime type of the value.
            DbParameter parameter = comm.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            comm.Parameters.Add(parameter);
        }
    }
}
