/*
 * Provides the database helpers an installer uses against SQL Server: it picks the SQL Native
 * Client OLE DB provider, finds sqlcmd.exe, builds connection strings, runs queries and commands,
 * backs up a database and switches it between online and offline. The provider chosen by
 * SetSqlProvider is kept in one static field that CreateConnectionString reads, so it must be set
 * before any OLE DB connection string is built. Most OLE DB paths pass through
 * CreateConnectionString, OpenConnection and FillTable, and commands are built by PrepareCommand.
 * BackupDb and ChangeDBOnLineState use SqlClient directly. Most public methods log progress to the
 * given StreamWriter and report failure as false, null or an empty string.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;

namespace CommonInstallUtils
{
    public static class InstallHelperDBUtils
    {
        private static string SQLSERVER = "\\Microsoft SQL Server\\";
        private static string SQLCMD = "sqlcmd.exe";

        public static string SQL_2017_PROVIDER = "SQLNCLI11.1";
        public static string SQL_2008_PROVIDER = "SQLNCLI10.1";
        public static string SQL_2014_PROVIDER = "SQLNCLI11";
        public static string SQL_2005_PROVIDER = "SQLNCLI";

        private static string SQL_2005_REGISTRY_NAME = "SQL Native Client";
        private static string SQL_2008_REGISTRY_NAME = "SQL Server Native Client 10.0";
        private static string SQL_2014_REGISTRY_NAME = "SQL Server Native Client 11.0";
        private static string SQL_2017_REGISTRY_NAME = "SQL Server Native Client 11.1";

        /// <summary>
        /// Shared static state for the whole process; starts as the SQLNCLI11 provider until
        /// SetSqlProvider changes it, and every CreateConnectionString call after that uses the new
        /// value.
        /// </summary>
        private static string _dbProvider = SQL_2014_PROVIDER;

        /// <summary>
        /// Maps the enum to a provider name and stores it for later connection strings. Any value
        /// other than the three named versions, including Unknown, falls back to the SQLNCLI
        /// provider.
        /// </summary>
        public static void SetSqlProvider(NativeClientVersion clientVer)
        {
            if (clientVer == NativeClientVersion.NativeClient2017)
            {
                _dbProvider = SQL_2017_PROVIDER;
            }
            else if (clientVer == NativeClientVersion.NativeClient2014SP2)
            {
                _dbProvider = SQL_2014_PROVIDER;
            }
            else if (clientVer == NativeClientVersion.NativeClient2008R2)
            {
                _dbProvider = SQL_2008_PROVIDER;
            }
            else
            {
                _dbProvider = SQL_2005_PROVIDER;
            }
        }

        /// <summary>
        /// Same mapping as SetSqlProvider but only returns the name, leaving the shared provider
        /// unchanged.
        /// </summary>
        public static String GetSqlProvider(NativeClientVersion clientVer)
        {
            if (clientVer == NativeClientVersion.NativeClient2017)
            {
                return SQL_2017_PROVIDER;
            }
            else if (clientVer == NativeClientVersion.NativeClient2014SP2)
            {
                return SQL_2014_PROVIDER;
            }
            else if (clientVer == NativeClientVersion.NativeClient2008R2)
            {
                return SQL_2008_PROVIDER;
            }
            else
            {
                return SQL_2005_PROVIDER;
            }
        }

        public static String DBProvider
        {
            get
            {
                return _dbProvider;
            }
        }

        /// <summary>
        /// Returns the full path of sqlcmd.exe found under the Microsoft SQL Server folder, or an
        /// empty string when none is found. It searches the 64-bit Program Files tree first and
        /// then the x86 tree.
        /// </summary>
        public static String GetSqlCmdPath(StreamWriter SW)
        {
            InstallHelperUtils.WriteLine(SW, "Getting sqlcmd.exe path.");
            String programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            // Stripping " (x86)" gives the plain Program Files path even when a 32-bit process
            // gets the x86 folder, so the first search always covers the 64-bit tree. For example,
            // "C:\Program Files (x86)" becomes "C:\Program Files".
            programFilesPath = programFilesPath.Replace(" (x86)", String.Empty);
            String sqlcmdPath = programFilesPath + SQLSERVER;
            InstallHelperUtils.WriteLine(SW, string.Format("Searching for sqlcmd.exe in {0}", sqlcmdPath));

            if (System.IO.Directory.Exists(sqlcmdPath))
            {
                // Searches all subfolders, so several sqlcmd.exe copies can match; the last entry
                // of the returned array is the one used.
                string[] sqlCMD = System.IO.Directory.GetFiles(sqlcmdPath, SQLCMD, System.IO.SearchOption.AllDirectories);
                if (sqlCMD.Length > 0)
                {
                    InstallHelperUtils.WriteLine(SW, "SQLCMD found: " + sqlCMD[sqlCMD.Length - 1]);
                    return sqlCMD[sqlCMD.Length - 1];
                }
            }
            else
            {
                InstallHelperUtils.WriteLine(SW, "Path doesn't exist: " + sqlcmdPath);
            }

            // Reached when the first folder is missing or holds no sqlcmd.exe. If the folder
            // exists but has no match, nothing is logged for it before this second search.
            sqlcmdPath = programFilesPath + " (x86)" + SQLSERVER;
            InstallHelperUtils.WriteLine(SW, string.Format("Searching for sqlcmd.exe in {0}", sqlcmdPath));

            if (System.IO.Directory.Exists(sqlcmdPath))
            {
                string[] sqlCMD = System.IO.Directory.GetFiles(sqlcmdPath, SQLCMD, System.IO.SearchOption.AllDirectories);
                if (sqlCMD.Length > 0)
                {
                    InstallHelperUtils.WriteLine(SW, "SQLCMD found: " + sqlCMD[sqlCMD.Length - 1]);
                    return sqlCMD[sqlCMD.Length - 1];
                }
            }
            else 
            {
                InstallHelperUtils.WriteLine(SW, "Path doesn't exist: " + sqlcmdPath);            
            }

            InstallHelperUtils.WriteLine(SW, "WARNING! SQLCMD was NOT found");
            return String.Empty;
        }       

        /// <summary>
        /// Returns the folder holding the instance's master.mdf, or an empty string on any failure.
        /// The connection opens the master database, and db_id() with no argument gives the current
        /// database, so the query lists master's own files.
        /// </summary>
        public static string GetDBInstancePath(StreamWriter SW, string instanceName, string dbUserName, string dbPassword)
        {
            string res = string.Empty;
            try
            {
                InstallHelperUtils.WriteLine(SW, "Determining the " + instanceName + " instance data directory.");
                OleDbConnection conn = new OleDbConnection(InstallHelperDBUtils.CreateConnectionString(instanceName, dbUserName, dbPassword, "master"));
                string cmd = "SELECT physical_name FROM sys.master_files WHERE database_id = db_id()";

                InstallHelperDBUtils.OpenConnection(conn);
                DataTable dt = InstallHelperDBUtils.FillTable(cmd, conn);
                conn.Close();

                string instancePath;

                // Only the first returned row is read. If the query returns no rows, Rows[0]
                // throws, and the catch below turns that into an empty result.
                if (!dt.Rows[0].IsNull(0))
                {
                    instancePath = (String)dt.Rows[0][0];
                }
                else
                {
                    InstallHelperUtils.WriteLine(SW, "Error while determining the instance data directory.");
                    return string.Empty;
                }

                // The suffix "\master.mdf" is 11 characters, so cutting 11 off turns
                // "D:\SQLData\master.mdf" into "D:\SQLData". The match is case-sensitive, and a
                // first row for any other file, such as the log, ends here with an empty result.
                if (instancePath.EndsWith("\\master.mdf"))
                {
                    //get instance path without "\master.mdf"
                    instancePath = instancePath.Substring(0, instancePath.Length - 11);
                }
                else
                {
                    //something is wrong, because masterpath doesn't end with "master.mdf"
                    InstallHelperUtils.WriteLine(SW, "Error while determining the instance data directory.");
                    return string.Empty;
                }

                res = instancePath;

            }
            catch (Exception ex)
            {
                string msg = string.Format("Exception while determining the instance data directory: {0}", ex.Message);
                InstallHelperUtils.WriteLine(SW, msg);
                return string.Empty;
            }

            return res;
        }
        
        /// <summary>
        /// Opens the connection only when it is Closed. Any other state, such as Open or Broken, is
        /// left as it is, so calling this on an open connection does nothing.
        /// </summary>
        public static void OpenConnection(DbConnection dbConnection)
        {
            if (dbConnection.State == ConnectionState.Closed)
            {
                dbConnection.Open();
            }
        }
        
        /// <summary>
        /// Runs the command with no transaction; see the three-argument overload.
        /// </summary>
        public static DataTable FillTable(String command, DbConnection dbConnection)
        {
            return FillTable(command, dbConnection, null);
        }

        /// <summary>
        /// Runs a query and returns the first table it produces. The connection is opened when
        /// needed and left open, so the caller must close it. OleDbConnection gets an OleDb adapter
        /// and any other connection goes to the SqlClient adapter. BackupDb relies on that second
        /// branch for its SqlConnection.
        /// </summary>
        public static DataTable FillTable(String command, DbConnection dbConnection, DbTransaction tran)
        {
            OpenConnection(dbConnection);
            DataSet ds = new DataSet();
            DbDataAdapter da;

            OleDbConnection oleDbConnection = dbConnection as OleDbConnection;

            if (oleDbConnection != null)
            {
                da = new OleDbDataAdapter(command, oleDbConnection);
            }
            else
            {
                da = new SqlDataAdapter(command, dbConnection as SqlConnection);
            }

            if (tran != null)
            {
                // A command run on a connection with a pending transaction must be attached to
                // that transaction, or ADO.NET rejects it.
                da.SelectCommand.Transaction = tran;
            }

            da.Fill(ds);
            // Only the first result set is kept. A command that returns no result set leaves
            // Tables empty, and this index then throws.
            return ds.Tables[0];
        }

        /// <summary>
        /// This method was introduced specifically to vutility upgrade use where if sysdb is encrypted/not accessible, 
        /// method will return null and no exception will be thrown
        /// </summary>
        public static DataTable FillTableDuringUpgrade(StreamWriter sw, String command, string instance, string user, string password)
        {
            // An empty database name makes FillTable connect to TelreTo2.
            return FillTable(sw, command, instance, user, password, string.Empty);
        }

        /// <summary>
        /// We need to specify the database name in some cases. E.g. we needed to connect to master database when checking
        /// the instance data path.
        /// </summary>
        public static DataTable FillTable(StreamWriter sw, String command, string instance, string user, string password, string dbName)
        {

            // Builds its own OLE DB connection and always closes it in finally. Any failure while
            // opening or querying is swallowed and reported only as a null result, so callers must
            // check for null.
            string connString = string.Empty;
            if (string.IsNullOrEmpty(dbName))
            {

                connString = InstallHelperDBUtils.CreateConnectionString(instance, user, password, "TelreTo2");
            }
            else
            {
                connString = InstallHelperDBUtils.CreateConnectionString(instance, user, password, dbName);
            }

            OleDbConnection conn = new OleDbConnection(connString);
            try
            {
                conn.Open();
                return InstallHelperDBUtils.FillTable(command, conn);
            }
            catch
            {
                return null;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// On success returns an open OLE DB connection to the fixed default database, which the
        /// caller owns and must close. Any failure to open returns null instead of throwing.
        /// </summary>
        public static DbConnection GetConnection(StreamWriter sw, string instance, string user, string password)
        {
            OleDbConnection conn = new OleDbConnection(InstallHelperDBUtils.CreateConnectionString(instance, user, password, "TelreTo2"));
            try
            {
                conn.Open();
                return conn;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Runs a plain SQL text command with no parameters and discards its result. The connection
        /// stays open afterwards.
        /// </summary>
        public static void ExecuteNonQueryTextCmd(string Command, OleDbConnection dbConnection)
        {
            OpenConnection(dbConnection);
            PrepareCommand(Command, CommandType.Text, null, dbConnection).ExecuteNonQuery();
        }

        /// <summary>
        /// Turns a null value into DBNull.Value because ADO.NET sends SQL NULL only for DBNull. A
        /// parameter whose Value is null counts as unset.
        /// </summary>
        public static System.Object GetParamValue(System.Object ParamValue)
        {
            if (ParamValue == null)
            {
                return System.DBNull.Value;
            }
            else
            {
                return ParamValue;
            }
        }

        /// <summary>
        /// Picks an OleDbType from the runtime type of the value by comparing Type.Name only. For
        /// example, an int has Name "Int32" and maps to Integer, and a byte[] has "Byte[]" and maps
        /// to Binary. Null or an unlisted type gives Empty, which PrepareCommand turns into
        /// VarBinary.
        /// </summary>
        public static System.Data.OleDb.OleDbType GetOleDBType(object obj)
        {
            Type tp;
            System.Data.OleDb.OleDbType odt = System.Data.OleDb.OleDbType.Empty;

            if (obj != null)
            {
                tp = obj.GetType();

                if (tp.Name == typeof(int).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Integer;
                }
                else if (tp.Name == typeof(string).Name)
                {
                    odt = System.Data.OleDb.OleDbType.VarChar;
                }
                else if (tp.Name == typeof(object).Name)
                {
                    // Matches only when the runtime type is named "Object", such as a plain new
                    // object(); values of derived types take their own branch or none.
                    odt = System.Data.OleDb.OleDbType.VarBinary;
                }
                else if (tp.Name == typeof(bool).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Boolean;
                }
                else if (tp.Name == typeof(DateTime).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Date;
                }
                else if (tp.Name == typeof(char).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Char;
                }
                else if (tp.Name == typeof(decimal).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Decimal;
                }
                else if (tp.Name == typeof(double).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Double;
                }
                else if (tp.Name == typeof(float).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Single;
                }
                else if (tp.Name == typeof(char).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Char;
                }
                else if (tp.Name == typeof(byte[]).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Binary;
                }
                else if (tp.Name == typeof(System.Guid).Name)
                {
                    odt = System.Data.OleDb.OleDbType.Guid;
                }
            }
            return odt;
        }

        /// <summary>
        /// Builds an OleDbCommand on the given connection without opening it or running it. Params
        /// is a two-column array: each row has the parameter name in column 0 and its value in
        /// column 1. The value's runtime type also sets the parameter's type, so a null value gets
        /// VarBinary and DBNull.
        /// </summary>
        public static System.Data.OleDb.OleDbCommand PrepareCommand(string SPName, System.Data.CommandType CmdType, object[,] Params, OleDbConnection dbConnection)
        {
            //Sometimes(when we call stored procedure), the SPName will contain the query with parameters information
            //If Params is null, we are calling command and the SPName contains a query with parameters information
            //If Params is not null, we are calling stored procedure  and the SPName contains the name of the SP

            if (SPName.Length == 0)
            {
                // An empty command text is refused before any command object is built.
                throw new Exception("PrepareCommand: SName can not be empty");
            }

            System.Data.OleDb.OleDbCommand newOleDbCmd = new System.Data.OleDb.OleDbCommand(SPName, dbConnection);

            newOleDbCmd.CommandText = SPName;
            newOleDbCmd.CommandType = CmdType;

            if (newOleDbCmd.CommandType == System.Data.CommandType.StoredProcedure)
            { //staff for SP execution
                // OleDb binds parameters by position, so the return-value parameter is added
                // before any input to take position zero.
                System.Data.OleDb.OleDbParameter newOleDbParam = newOleDbCmd.Parameters.Add("ReturnCode", System.Data.OleDb.OleDbType.Integer);
                newOleDbParam.Direction = System.Data.ParameterDirection.ReturnValue;
            }

            if (Params != null)
            {
                //adding parameters
                for (int i = 0; i <= Params.GetUpperBound(0); i++)
                {
                    string paramName = Params[i, 0].ToString();
                    object paramValue = InstallHelperDBUtils.GetParamValue(Params[i, 1]);
                    OleDbType paramType = InstallHelperDBUtils.GetOleDBType(Params[i, 1]);

                    System.Data.OleDb.OleDbParameter newOleDbParam;
                    if (paramType != System.Data.OleDb.OleDbType.Empty)
                    {
                        newOleDbParam = new System.Data.OleDb.OleDbParameter(paramName, paramType);
                    }
                    else
                    {
                        newOleDbParam = new System.Data.OleDb.OleDbParameter();
                        newOleDbParam.OleDbType = System.Data.OleDb.OleDbType.VarBinary;
                        newOleDbParam.ParameterName = paramName;
                    }
                    newOleDbParam.Value = paramValue;
                    newOleDbParam.Direction = System.Data.ParameterDirection.Input;
                    newOleDbCmd.Parameters.Add(newOleDbParam);
                }
            }

            return newOleDbCmd;
        }

        /// <summary>
        /// SqlClient form of CreateConnectionString: same keywords but no Provider, for use with
        /// SqlConnection. An empty user switches to Windows authentication, and any other user
        /// sends the user and password as SQL login credentials.
        /// </summary>
        public static string CreateConnectionStringSqlConnection(string instance, string user, string password, string db)
        {
            // Network Library=DBMSSOCN forces the TCP/IP network library.
            string conn = "Data Source=" + instance + ";Network Library=DBMSSOCN;Initial Catalog=" + db + ";";
            if (user != string.Empty)
            {
                conn += string.Format("User ID={0};Password={1}", user, password);
            }
            else
            {
                conn += "Trusted_Connection=yes;";
            }
            return conn;
        }

        /// <summary>
        /// OLE DB connection string that uses the shared provider from DBProvider, so its result
        /// depends on the last SetSqlProvider call.
        /// </summary>
        public static string CreateConnectionString(string instance, string user, string password, string db)
        {
            string conn = "Provider=" + DBProvider + ";Data Source=" + instance + ";Network Library=DBMSSOCN;Initial Catalog=" + db + ";";
            if (user != string.Empty)
            {
                conn += string.Format("User ID={0};Password={1}", user, password);
            }
            else
            {
                conn += "Trusted_Connection=yes;";
            }
            return conn;
        }

        /// <summary>
        /// Same as CreateConnectionString but always uses the SQLNCLI provider, whatever DBProvider
        /// holds.
        /// </summary>
        public static string CreateConnectionString2005(string instance, string user, string password, string db)
        {
            string conn = "Provider=SQLNCLI;Data Source=" + instance + ";Network Library=DBMSSOCN;Initial Catalog=" + db + ";";
            if (user != string.Empty)
            {
                conn += string.Format("User ID={0};Password={1}", user, password);
            }
            else
            {
                conn += "Trusted_Connection=yes;";
            }
            return conn;
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket, so "a]b" becomes
        /// "[a]]b]". Null becomes "[]".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Wraps text in single quotes and doubles any inner quote, so "O'Neil" becomes
        /// "'O''Neil'". Null becomes "''".
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Backs up a database over SqlClient, then asks the server whether the expected file
        /// exists. It returns true only when xp_fileexist reports 1. backupFilePath is set only
        /// once the backup folder is known, and any exception is logged and returns false.
        /// </summary>
        public static Boolean BackupDb(StreamWriter sw, string instance, string user, string password, string dbname, out string backupFilePath)
        {
            InstallHelperUtils.WriteLine(sw, string.Format("Attempting to backup DB {0} on {1}.", dbname, instance));
            backupFilePath = String.Empty;
            string backFileName = "TelreToDB_Backup_{0}_{1}.bak"; 
            string BackupFileName;
            
            // The file name carries the local time as a two-digit day, month and year, then the
            // hour, minute and second in 24-hour form. This keeps backups taken in different
            // seconds from sharing a name.
            BackupFileName = String.Format(backFileName, DateTime.Now.ToString("ddMMyy"), DateTime.Now.ToString("HHmmss"));

            try
            {
                using (SqlConnection conn = new SqlConnection(CreateConnectionStringSqlConnection(instance, user, password, dbname)))
                {
                    conn.Open();
                    // Reads the instance's BackupDirectory setting from the server's registry. The
                    // result must be exactly one row with a Data column holding the folder; any
                    // other shape ends the backup with false before anything runs.
                    DataTable backupDirTable = FillTable("EXEC  master.dbo.xp_instance_regread  N'HKEY_LOCAL_MACHINE', N'Software\\Microsoft\\MSSQLServer\\MSSQLServer',N'BackupDirectory'", conn);

                    if (backupDirTable != null && backupDirTable.Rows.Count == 1)
                    {
                        backupFilePath = backupDirTable.Rows[0]["Data"].ToString() + "\\" + BackupFileName;
                    }
                    else
                    {
                        return false;
                    }

                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = conn;
                        cmd.CommandText = "BACKUP DATABASE " + QuoteIdentifier(dbname) + " TO DISK = " + QuoteLiteral(BackupFileName);
                        // CommandTimeout is in seconds, so 1800 lets a large backup run for up to
                        // thirty minutes before the client gives up.
                        cmd.CommandTimeout = 1800;    //Half an hour timeout

                        cmd.ExecuteNonQuery();
                    }

                    //check if backup was created
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = conn;
                        // xp_fileexist checks the path as the SQL Server service sees it, and the
                        // final SELECT returns its output flag as the scalar result.
                        cmd.CommandText = "declare @result int EXEC master.dbo.xp_fileexist " + QuoteLiteral(backupFilePath) + ", @result OUTPUT Select @result";

                        object ret = cmd.ExecuteScalar();

                        // ExecuteScalar gives null when there is no row. A value that is not an
                        // int makes the cast throw, which the catch reports as a failed backup.
                        bool success = ret != null && (int)ret == 1;

                        if (success) //means exists
                        {
                            InstallHelperUtils.WriteLine(sw, string.Format("DB backup succedded. Backup file created {0}", backupFilePath));
                        }
                        else
                        {
                            InstallHelperUtils.WriteLine(sw, "Failed backing up DB");
                        }

                        return success;
                    }
                }
            }
            catch (Exception ex)
            {
                InstallHelperUtils.WriteLine(sw, "Failed backing up DB.");
                InstallHelperUtils.WriteLine(sw, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sets a database offline or online through SqlClient. It returns true when the ALTER
        /// DATABASE succeeds, and false after logging any exception.
        /// </summary>
        public static Boolean ChangeDBOnLineState(System.IO.StreamWriter sw, string instance, string user, string password, string dbName, Boolean offline)
        {
            string onlinestring;
            if (offline)
            {
                onlinestring = "Offline";
            }
            else
            {
                onlinestring = "Online";
            }
            InstallHelperUtils.WriteLine(sw, "Changing DB " + dbName + " state to " + onlinestring);

            // The session connects to master instead of the target database, because an offline
            // database cannot be used as the initial catalog when bringing it back online.
            string conn = CreateConnectionStringSqlConnection(instance, user, password, "master");
            string command;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(conn))
                {
                    sqlConnection.Open();

                    using (SqlCommand cmd = sqlConnection.CreateCommand())
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandTimeout = 1800;

                        if (offline)
                        {
                            // WITH ROLLBACK IMMEDIATE rolls back other sessions' open transactions
                            // and disconnects them, so going offline doesn't wait on active users.
                            command = "ALTER DATABASE " + QuoteIdentifier(dbName) + " SET OFFLINE WITH ROLLBACK IMMEDIATE ";
                            cmd.CommandText = command;
                        }
                        else
                        {
                            command = "ALTER DATABASE " + QuoteIdentifier(dbName) + " SET ONLINE";
                            cmd.CommandText = command;
                        }

                        cmd.ExecuteNonQuery();
                    }
                }

                InstallHelperUtils.WriteLine(sw, "DB " + dbName + " is now " + onlinestring);
            }
            catch (Exception exc)
            {
                InstallHelperUtils.WriteLine(sw, "Failed changing DB " + dbName + " state to " + onlinestring);
                InstallHelperUtils.WriteLine(sw, exc.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the newest SQL Native Client version listed among the ODBC driver names in the
        /// local machine registry, or Unknown when none is listed. Each matching name can only
        /// raise the result, so the order of the names doesn't matter.
        /// </summary>
        public static NativeClientVersion GetHighestInstalledNativeClientVersion()
        {
            NativeClientVersion highestVer = NativeClientVersion.Unknown;

            try
            {
                string odbcRegKey = "SOFTWARE\\ODBC\\ODBCINST.INI\\ODBC Drivers\\";
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(odbcRegKey);

                // A missing key or one with no values means no drivers are listed, so Unknown is
                // returned at once.
                if (rk == null || rk.ValueCount == 0)
                {
                    return highestVer;
                }

                string[] val = rk.GetValueNames();
                foreach (string str in val)
                {
                    // Names are compared after lower-casing both sides, so differences in letter
                    // case in the registry still match.
                    if (str.ToLower() == SQL_2005_REGISTRY_NAME.ToLower())
                    {
                        if (highestVer < NativeClientVersion.NativeClient2005)
                        {
                            highestVer = NativeClientVersion.NativeClient2005;
                            //don't break here because we need to check the other versions because this one is the lowest     
                        }
                    }
                    else if (str.ToLower() == SQL_2008_REGISTRY_NAME.ToLower())
                    {
                        // The "<" checks rank versions by the enum's underlying values, so they
                        // give the newest version only if those values rise with each release and
                        // Unknown sorts lowest.
                        if (highestVer < NativeClientVersion.NativeClient2008R2)
                        {
                            highestVer = NativeClientVersion.NativeClient2008R2;
                        }
                    }
                    else if (str.ToLower() == SQL_2014_REGISTRY_NAME.ToLower())
                    {
                        if (highestVer < NativeClientVersion.NativeClient2014SP2)
                        {
                            highestVer = NativeClientVersion.NativeClient2014SP2;
                        }
                    }
                    else if (str.ToLower() == SQL_2017_REGISTRY_NAME.ToLower())
                    {
                        if (highestVer < NativeClientVersion.NativeClient2017)
                        {
                            highestVer = NativeClientVersion.NativeClient2017;
                        }
                    }

                }
            }
            catch
            {
            }

            // A registry error is swallowed, so the result is the highest version found before the
            // failure, or Unknown.
            return highestVer;
        }
    }
}
