using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace CommonInstallUtils
{
    /// <summary>
    /// Installer log lines and the lookups of installed services and products.
    /// </summary>
    public static class InstallHelperUtils
    {
        /// <summary>
        /// Name of the load-balancing server (LBS) Windows service; its folder holds
        /// LoadBalancingServer.conf.
        /// </summary>
        public const string LBS_SERVICE_NAME = "LoadBalancingServer";

        /// <summary>
        /// Uninstall entries (keys under SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall) of the
        /// earlier products.
        /// </summary>
        public const string ATS_PRODUCT_KEY = "TelreTo ATS";
        public const string CHOPPY_PRODUCT_KEY = "TelreTo 4.2";
        public const string DRAGON_AND_ABOVE_PRODUCT_KEY = "TelreTo";

        private const string SERVICES_KEY = "SYSTEM\\CurrentControlSet\\Services\\";
        private const string UNINSTALL_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";

        /// <summary>
        /// Writes one time-stamped line; a null writer writes nothing.
        /// </summary>
        public static void WriteLine(StreamWriter sw, string text)
        {
            if (sw == null)
            {
                return;
            }
            sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + text);
            sw.Flush();
        }

        public static void WriteLine(StreamWriter sw, string text, Exception ex)
        {
            WriteLine(sw, text + Environment.NewLine + ex);
        }

        public static void WriteLine(IEnumerable<StreamWriter> writers, string text)
        {
            foreach (StreamWriter sw in writers)
            {
                WriteLine(sw, text);
            }
        }

        /// <summary>
        /// Reads the service's ImagePath from the registry. Returns the folder of its executable, or
        /// null when the service is not installed.
        /// </summary>
        public static string GetDirectoryFromServiceName(IEnumerable<StreamWriter> writers, string serviceName, out string exePath)
        {
            exePath = null;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SERVICES_KEY + serviceName))
            {
                object imagePath = key == null ? null : key.GetValue("ImagePath");
                if (imagePath == null)
                {
                    WriteLine(writers, string.Format("Service {0} is not installed", serviceName));
                    return null;
                }
                // ImagePath is C:\dir\x.exe, possibly quoted and followed by arguments.
                string path = imagePath.ToString().Trim().TrimStart('"');
                int exeEnd = path.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                if (exeEnd > 0)
                {
                    path = path.Substring(0, exeEnd + 4);
                }
                exePath = Environment.ExpandEnvironmentVariables(path);
                WriteLine(writers, string.Format("Service {0} runs {1}", serviceName, exePath));
                return Path.GetDirectoryName(exePath);
            }
        }

        public static string GetDirectoryFromServiceName(StreamWriter sw, string serviceName)
        {
            string exePath;
            return GetDirectoryFromServiceName(new[] { sw }, serviceName, out exePath);
        }

        /// <summary>
        /// True when the product's uninstall entry exists; version is its DisplayVersion, or null
        /// when the product is missing or its version is unreadable.
        /// </summary>
        public static bool IsOlderVersionOfProductInstalled(IEnumerable<StreamWriter> writers, string productKey, out Version version)
        {
            version = null;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UNINSTALL_KEY + productKey))
            {
                if (key == null)
                {
                    WriteLine(writers, string.Format("Product {0} is not installed", productKey));
                    return false;
                }
                Version.TryParse(Convert.ToString(key.GetValue("DisplayVersion")), out version);
                WriteLine(writers, string.Format("Product {0} version {1} is installed", productKey, version));
                return true;
            }
        }

        /// <summary>
        /// Reads "key=value" lines and returns the hexadecimal value of the key as a decimal
        /// string (WebServicePort=1F90 gives "8080"). Returns null when the file, the key or a
        /// hex value is missing.
        /// </summary>
        public static string GetHexValueFromConfigFile(StreamWriter sw, string configFile, string valueName)
        {
            try
            {
                foreach (string line in File.ReadAllLines(configFile))
                {
                    string[] parts = line.Split(new[] { '=' }, 2);
                    if (parts.Length == 2 && parts[0].Trim().Equals(valueName, StringComparison.OrdinalIgnoreCase))
                    {
                        string value = parts[1].Trim();
                        if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                        {
                            value = value.Substring(2);
                        }
                        return Convert.ToInt32(value, 16).ToString(CultureInfo.InvariantCulture);
                    }
                }
                WriteLine(sw, string.Format("{0} not found in {1}", valueName, configFile));
            }
            catch (Exception ex)
            {
                WriteLine(sw, string.Format("Failed reading {0} from {1}", valueName, configFile), ex);
            }
            return null;
        }
    }
}
