/*
 * Reads HKEY_CLASSES_ROOT to find which Excel version is registered and whether any .pdf file
 * association exists. Both methods are static and share no state. Each catches every exception and
 * returns its not-found value instead, which is -1 or false.
 */
using System;

namespace WPFUtils
{
    /// <summary>
    /// Handles registry keys requests.
    /// </summary>
    public class RegistryHelper
    {
        /// <summary>
        /// Checks the excel version.
        /// </summary>
        /// <returns>
        /// Returns the excel version number; otherwise -1.
        /// </returns>
        public static int CheckExcelVersion()
        {
            // -1 stays the result when the Excel.Application key or its CurVer subkey is missing,
            // or when reading them throws.
            int result = -1;

            try
            {
                var myKey = Microsoft.Win32.Registry.ClassesRoot;
                var excelSubKey = myKey.OpenSubKey("Excel.Application");

                if (excelSubKey != null)
                {
                    var excelCurVerKey = excelSubKey.OpenSubKey("CurVer");
                    if (excelCurVerKey != null)
                    {
                        // The default (unnamed) value of CurVer holds the version text. If that
                        // value is absent, ToString throws and the catch returns -1.
                        var excelVersion = excelCurVerKey.GetValue("").ToString();

                        // Checks run newest first, so "Excel.Application.15" yields 15. Text
                        // containing none of 15, 14 or 12 falls through to 11.
                        if (excelVersion.IndexOf("15") != -1)
                        {
                            result = 15;
                        }
                        else if (excelVersion.IndexOf("14") != -1)
                        {
                            result = 14;
                        }
                        else if (excelVersion.IndexOf("12") != -1)
                        {
                            result = 12;
                        }
                        else
                        {
                            result = 11;
                        }
                    }
                }

                return result;
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// Checks if acrobat exists.
        /// </summary>
        /// <returns>
        /// Returns true if acrobat exists; otherwise false.
        /// </returns>
        public static bool CheckIfAcrobatExists()
        {
            try
            {
                var myKey1 = Microsoft.Win32.Registry.ClassesRoot;
                // Only the presence of the .pdf key is tested, not which program it names.
                var acrobatKey = myKey1.OpenSubKey(".pdf");

                var isArcobatVersionAvailable = acrobatKey != null;

                return isArcobatVersionAvailable;
            }
            catch
            {
                return false;
            }
        }
    }
}
