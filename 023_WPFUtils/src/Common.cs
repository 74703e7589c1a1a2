/*
 * Scans the 64-bit view of the machine-wide Uninstall registry key through direct advapi32 calls
 * and reports whether it holds a subkey named after one fixed GUID. The caller gets true on the
 * first match. It gets false when the key can't be opened or when enumeration runs out of subkeys
 * without a match. Any other enumeration result throws an ApplicationException.
 */
using System;
using System.Text;
using Microsoft.Win32;

using System.Windows.Forms;

namespace WPFUtils
{
    class RegistryHelperUnmanaged
    {
        #region Constants
        // Return values
        public const int Success = 0;
        public const int FileNotFound = 2;
        public const int AccessDenied = 5;
        public const int InvalidParameter = 87;
        /// <summary>
        /// RegEnumKeyW returns this when a subkey name doesn't fit the buffer. The loop below
        /// doesn't list it among its handled results, so it ends in the ApplicationException
        /// branch.
        /// </summary>
        public const int MoreData = 234;
        public const int NoMoreEntries = 259;
        public const int MarkedForDeletion = 1018;

        // Buffers
        public const int BufferMaxLength = 2048;
        #endregion

        #region API Functions

        // Specify handle for two main HKEYs
        public static UIntPtr HKEY_CURRENT_USER = (UIntPtr)0x80000001;
        public static UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)0x80000002;

        // Set registry security access rights
        public static int KEY_QUERY_VALUE = 1;
        /// <summary>
        /// Read access is OR-ed with a WOW64 flag at the call site, so the flag picks the registry
        /// view and this mask picks the rights.
        /// </summary>
        public static int KEY_READ = 0x20019;
        public static int KEY_SET_VALUE = 2;
        public static int KEY_CREATE_SUB_KEY = 4;
        public static int KEY_ENUMERATE_SUB_KEYS = 8;

        /// <summary>
        /// Makes even a 32-bit process open the 64-bit registry view instead of the redirected one.
        /// </summary>
        public static int KEY_WOW64_64KEY = 0x0100;
        public static int KEY_WOW64_32KEY = 0x0200;


        // Open a key
        [System.Runtime.InteropServices.DllImport("advapi32", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern int RegOpenKeyExW(
            UIntPtr hKey,
            string subKey,
            uint options,
            int sam,
            out UIntPtr phkResult);

        // Enumerate subkeys
        [System.Runtime.InteropServices.DllImport("advapi32", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int RegEnumKeyW(
            UIntPtr keyBase,
            int index,
            System.Text.StringBuilder nameBuffer,
            int bufferLength);

        /// <summary>
        /// Walks the subkeys by index from 0 until RegEnumKeyW reports NoMoreEntries, comparing
        /// each name with the target GUID.
        /// </summary>
        public bool VerifyPelveRoInstallation64Bit()
        {
            UIntPtr hKey;

            if (RegOpenKeyExW(HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", 0,
                KEY_READ|KEY_WOW64_64KEY, out hKey) == Success)
            {
                // Its capacity is passed as the buffer length in characters, so subkey names up to
                // 2048 characters fit.
                StringBuilder regSubKey = new StringBuilder(BufferMaxLength);
                int index = 0;
                while (true)
                {
                    // One builder is reused, and each successful call overwrites it with the name
                    // at the current index.
                    int result = RegEnumKeyW(hKey, index, regSubKey, regSubKey.Capacity);
                    if (result == Success)
                    {
                        // Both sides are lowercased, so the GUID match ignores case.
                        if (regSubKey.ToString().ToLower() == "{51D80100-D8D3-4EC3-8093-CE9F986FEF29}".ToLower())
                            return true;
                    }
                    else if (result == NoMoreEntries)
                        break;
                    else
                        throw new ApplicationException("This RegEnumKeyW result is unknown");
                    // The index only advances after a successful read; every other result either
                    // breaks out of the loop or throws first.
                    index++;
                }
            }
            return false;
        }

        #endregion
    }

}
