/*
 * Queries the local machine's registry to detect installed products and to find SDK assembly
 * locations. The install checks scan every entry under the Windows Uninstall key and match the
 * DisplayName, the Publisher and the version values case-insensitively by substring. The two SDK
 * lookups scan subkey names of assembly registration keys. Within a scan, an error on a single
 * entry is swallowed so the scan continues. A failure to open the root makes the install checks
 * return false. The SDK lookups return an empty string when the root key is missing. A set of
 * public GUID constants identifies vendor add-on products.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace MiraTia.Utils
{
    public class VmsUtils
    {
        #region Constants

        // GUIDs for all know Vendor Add On Products
        public static Guid VAPSonyPTZ = new Guid("55A017DB-DA41-4328-86A4-E10D9CE1D51E");
        /// <summary>
        /// These GUID fields are static but not readonly, so any code can reassign them at runtime.
        /// </summary>
        public static Guid VAPVerint = new Guid("6FAE75B4-FFCD-47b5-9790-2E7A2A689BF0");
        public static Guid VAPCisco = new Guid("B7317B0F-2946-4015-9221-6BD5AF0EB2F5");
        public static Guid VAPDVTel = new Guid("7E733B22-B302-40f6-A3AE-C365A0CE5B62");
        public static Guid VAPGenetec = new Guid("d34ee4f4-03a0-11dc-9138-00115b5a973b");
        public static Guid VAPMilestone = new Guid("0E608A13-A20E-4740-A9D6-5BA7B4652FCB");
        public static Guid VAPONSSI = new Guid("4991C2DB-8DD4-4c33-B185-B0E00E0F5B29");
        public static Guid VAPPelco = new Guid("04AFB8D9-86D2-4F09-9AD1-AA7994016772");
        public static Guid VAPGeutebruck = new Guid("81170F5C-538F-494A-872D-DC4C69BB3025");
        public static Guid VAPValnebex = new Guid("529EB99F-A8FF-4c14-AA1F-29C84A4CED3E");
        public static Guid VAPWavelet = new Guid("599AD2AD-23FF-473f-84A5-AA8B06CD84DA");
        public static Guid VAPFakeMovie = new Guid("D14743D2-82C4-4c2f-9831-E9E4144A8858");
        public static Guid VAPFilePlugin = new Guid("33720939-AF9B-43ca-B69E-7362B2DFE0DF");
        public static Guid VAPISS = new Guid("B5114FC1-9257-4C4E-9795-4DC500347373");
        public static Guid VAPFlirLatitude = new Guid("3A9BA2A4-D66B-4B58-8491-6B81F70B48B4");
        public static Guid VAPHanwha = new Guid("A356B818-D949-4EB7-A382-9209E7764A18");
        public static Guid VAPUltraIP = new Guid("4FBB56CE-C4EB-4D67-9239-B99B59998221");

        #endregion Constants

        #region Public Methods

        /// <summary>
        /// Returns null when the subkey does not exist or cannot be opened. The caller owns the
        /// returned key.
        /// </summary>
        public static RegistryKey GetAssemblyFoldersKey(string regKey)
        {
            try { return Registry.LocalMachine.OpenSubKey(regKey); }
            catch { return null; }
        }

        /// <summary>
        /// MustName must appear in DisplayName. Publisher, when non-empty, must appear in the
        /// entry's Publisher value, though entries with no Publisher value pass. If either optional
        /// name is non-empty, at least one of them must appear. Example: MustName "Viewer" with
        /// optionals "Pro" and "Lite" accepts "Viewer Lite 2", because the first optional fails and
        /// the second matches. Registry.LocalMachine follows the process bitness, so a 32-bit
        /// process sees only the 32-bit view here.
        /// </summary>
        public static bool IsInstalled(string MustName, string OptionalName1, string OptionalName2, string Publisher)
        {
            try
            {
                if (MustName == string.Empty) return false;
                string RegUninstallUnderKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                using (RegistryKey localMachine = Registry.LocalMachine.OpenSubKey(RegUninstallUnderKey))
                {
                    foreach (string name in localMachine.GetSubKeyNames())
                    {
                        using (RegistryKey key = localMachine.OpenSubKey(name))
                        {
                            // A malformed entry, or a null argument reaching ToLower, throws here
                            // and only skips this entry.
                            try {
                                object property = key.GetValue("DisplayName");
                                if (property == null) { continue; }
                                string sName = property.ToString();
                                if (!sName.ToLower().Contains(MustName.ToLower())) { continue; }
                                if (Publisher != string.Empty) {
                                    property = key.GetValue("Publisher");
                                    if (property != null) {
                                        if (!property.ToString().ToLower().Contains(Publisher.ToLower())) { continue; }
                                    }
                                }
                                bool foundOptional = true;
                                if (OptionalName1 != string.Empty) {
                                    foundOptional = sName.ToLower().Contains(OptionalName1.ToLower());
                                }
                                // OptionalName2 is tried only when OptionalName1 was given and did
                                // not match. If both are empty, foundOptional stays true.
                                if (!foundOptional && OptionalName2 != string.Empty) {
                                    foundOptional = sName.ToLower().Contains(OptionalName2.ToLower());
                                }
                                if (foundOptional) {
                                    return true;
                                }
                            } 
                            catch { }
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Same matching rules as IsInstalled, but the 64-bit registry view is opened explicitly,
        /// so 64-bit Uninstall entries are visible even from a 32-bit process.
        /// </summary>
        public static bool IsInstalled64(string MustName, string OptionalName1, string OptionalName2, string Publisher)
        {
            try
            {
                if (MustName == string.Empty) return false;
                string RegUninstallUnderKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (RegistryKey localMachine = baseKey.OpenSubKey(RegUninstallUnderKey))
                    {
                        foreach (string name in localMachine.GetSubKeyNames())
                        {
                            using (RegistryKey key = localMachine.OpenSubKey(name))
                            {
                                try {
                                    object property = key.GetValue("DisplayName");
                                    if (property == null) { continue; }
                                    string sName = property.ToString();
                                    if (!sName.ToLower().Contains(MustName.ToLower())) { continue; }
                                    if (Publisher != string.Empty) {
                                        property = key.GetValue("Publisher");
                                        if (property != null) {
                                            if (!property.ToString().ToLower().Contains(Publisher.ToLower())) { continue; }
                                        }
                                    }
                                    bool foundOptional = true;
                                    if (OptionalName1 != string.Empty) {
                                        foundOptional = sName.ToLower().Contains(OptionalName1.ToLower());
                                    }
                                    if (!foundOptional && OptionalName2 != string.Empty) {
                                        foundOptional = sName.ToLower().Contains(OptionalName2.ToLower());
                                    }
                                    if (foundOptional) {
                                        return true;
                                    }
                                } catch { }
                            }
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The first entry whose DisplayName contains the hard-coded name decides the result; later
        /// entries are never examined. It requires VersionMajor of at least 7 and VersionMinor of
        /// exactly 5: 7.5 and 8.5 give true, while 7.4 and 7.6 give false. A missing version value
        /// also gives false.
        /// </summary>
        public static bool IsInstalledCiscoMultiPane()
        {
            try
            {
                string RegUninstallUnderKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                using (RegistryKey localMachine = Registry.LocalMachine.OpenSubKey(RegUninstallUnderKey))
                {
                    foreach (string name in localMachine.GetSubKeyNames())
                    {
                        using (RegistryKey key = localMachine.OpenSubKey(name))
                        {
                            try {
                                object property = key.GetValue("DisplayName");
                                if (property == null) { continue; }
                                string sName = property.ToString();
                                if (!sName.ToLower().Contains("Cisco Multi-Pane".ToLower())) { continue; }
                                object version = key.GetValue("VersionMajor"); if (version == null) { return false; }
                                // A non-numeric version makes int.Parse throw, which the inner
                                // catch treats as a skip, so the scan moves on to the next entry.
                                if (int.Parse(version.ToString()) < 7) { return false; }
                                object minor = key.GetValue("VersionMinor"); if (minor == null) { return false; }
                                if (int.Parse(minor.ToString()) < 5) { return false; }
                                if (int.Parse(minor.ToString()) > 5) { return false; }
                                return true;
                            }
                            catch { }
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// name1 must appear in DisplayName, and name2 must also appear unless it is null or empty.
        /// VersionMajor must equal majorVersion exactly, while VersionMinor only needs to reach
        /// minorVersion. With 3 and 2, version 3.4 matches, but 4.0 and 3.1 do not. Unlike
        /// IsInstalledCiscoMultiPane, entries that fail keep the scan going.
        /// </summary>
        public static bool IsInstalledSpecificVersionOrHigher(string name1, string name2, int majorVersion, int minorVersion)
        {
            try
            {
                string RegUninstallUnderKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                using (RegistryKey localMachine = Registry.LocalMachine.OpenSubKey(RegUninstallUnderKey))
                {
                    foreach (string name in localMachine.GetSubKeyNames())
                    {
                        using (RegistryKey key = localMachine.OpenSubKey(name))
                        {
                            try
                            {
                                object property = key.GetValue("DisplayName");
                                if (property == null) { continue; }
                                string sName = property.ToString();
                                if (!sName.ToLower().Contains(name1.ToLower())) { continue; }
                                if ((string.IsNullOrEmpty(name2)) || (sName.ToLower().Contains(name2.ToLower())))
                                {
                                    object version = key.GetValue("VersionMajor"); if (version == null) { continue; }
                                    if (int.Parse(version.ToString()) != majorVersion) { continue; }
                                    object minor = key.GetValue("VersionMinor"); if (minor == null) { continue; }
                                    if (int.Parse(minor.ToString()) >= minorVersion) { return true; }
                                }
                            }
                            catch { }
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the matching subkey name itself, not a stored value. The name must contain the
        /// vendor keyword, "sdk" and the DLL name case-insensitively, plus "3.5" case-sensitively.
        /// It returns an empty string when the key is missing or nothing matches. There is no
        /// per-entry catch, so an exception during the scan reaches the caller.
        /// </summary>
        public static string GetMilestoneWin7SDKLocation()
        {
            RegistryKey localMachine = GetAssemblyFoldersKey("SOFTWARE\\Classes\\Installer\\Assemblies");
            string sdkLocation = string.Empty;

            if (localMachine == null) return sdkLocation;

            foreach (string name in localMachine.GetSubKeyNames())
            {
                if ((name != null) && (name.ToString().ToLower().IndexOf("milestone") != -1) &&
                    (name.ToString().ToLower().IndexOf("sdk") != -1) && (name.ToString().IndexOf("3.5") != -1) &&
                    (name.ToString().ToLower().IndexOf("videoos.sdk.dll") != -1))
                {
                    return name;
                }
            }
            return sdkLocation;
        }
        /// <summary>
        /// Applies the same name filter without the DLL check, then returns the matching subkey's
        /// default (unnamed) value as its location.
        /// </summary>
        public static string GetMilestoneSDKLocation()
        {
            RegistryKey localMachine = GetAssemblyFoldersKey("SOFTWARE\\Microsoft\\.NETFramework\\AssemblyFolders");
            string sdkLocation = string.Empty;

            if (localMachine == null) return sdkLocation;

            foreach (string name in localMachine.GetSubKeyNames())
            {
                try
                {
                    if ((name != null) && (name.ToString().ToLower().IndexOf("milestone") != -1) &&
                        (name.ToString().ToLower().IndexOf("sdk") != -1) && (name.ToString().IndexOf("3.5") != -1))
                    {
                        using (RegistryKey key = localMachine.OpenSubKey(name))
                        {
                            if (key != null)
                            {
                                // If the default value is absent, ToString on null throws. The
                                // catch below swallows that, so the search continues with the next
                                // subkey.
                                return key.GetValue("").ToString();
                            }
                        }
                    }
                }
                catch { }
            }
            return sdkLocation;
        }

        #endregion Public Methods
    }
}
