/*
 * Defines a mutable settings record with credentials, primary and backup server endpoints,
 * reconnect count, database and logging options, plus static helpers that share no state. The
 * helpers offset a timestamp by milliseconds, label the running host by its VideoOS environment
 * type, and read the executing assembly's version two ways.
 */
using System;
using VideoOS.Platform;

namespace LantaDor.Common {
    public class Utils {
        public class GatewayConfig {
            public string UserName = "admin";
            public string Password = "<password>";
            public string PrimaryServerIP;
            public int PrimaryServerPort;
            public string BackupServerIP;
            public int BackupServerPort;
            public int NumOfReconnects;
            public string DatabaseServer;
            public string DatabaseName;
            public bool isWinAuthentication = false;
            public string logPath = null;
            public string logFilePrefix = null;
            public int logDays;
            public bool isLocal = false;
        }

        /// <summary>
        /// The offset is unsigned, so the result is never earlier than dt; for example, 10:00:00
        /// plus 1500 gives 10:00:01.500.
        /// </summary>
        public static DateTime GetLocalTimeFromTs(DateTime dt, uint milli) {
            return dt.AddMilliseconds(milli);
        }

        public static string GetMIPAppName() {
            string appName = "MIP";
            // Any other environment type falls to " (Unknown)"; SmartClient yields "MIP (Smart
            // Client)".
            switch (EnvironmentManager.Instance.EnvironmentType) {
                case EnvironmentType.Service:
                    appName += " (Event Server)";
                    break;
                case EnvironmentType.SmartClient:
                    appName += " (Smart Client)";
                    break;
                case EnvironmentType.Administration:
                    appName += " (Management Client)";
                    break;
                case EnvironmentType.Standalone:
                    appName += " (Standalone)";
                    break;
                default:
                    appName += " (Unknown)";
                    break;
            }
            return appName;
        }

        public static string GetExeVersion() {
            // Returns the assembly identity version, which can differ from the file version that
            // GetPluginVersion reads.
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string GetPluginVersion() {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Reads the version resource of the file on disk; FileVersion is null if that resource
            // has none.
            System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
            return fileVersionInfo.FileVersion;
        }
    }
}
