/*
 * Detects the installed Excel version from the registry.
 */
using System.Windows;


using Microsoft.Win32;

namespace MiraTia.Utils
{
    public class RegistryUtils
    {
        /// <summary>
        /// Reads the default value of the CurVer subkey under HKEY_CLASSES_ROOT\Excel.Application
        /// and maps it to 15, 14 or 12 by substring match, checked in that order, or to 11 for any
        /// other value. Returns -1 when Excel.Application or CurVer is absent, or when reading
        /// fails, for instance when a missing default value makes ToString throw.
        /// </summary>
        public static int CheckExcelVersion()
        {
            int version = -1;

             try
            {
                RegistryKey localMachine = Registry.ClassesRoot;
                RegistryKey officekey = localMachine.OpenSubKey("Excel.Application");
                bool isExcelInstalled = officekey != null;
            
                if (isExcelInstalled)
                {
                    RegistryKey subKey = officekey.OpenSubKey("CurVer");

                    if (subKey != null)
                    {
                        string excelVersion = subKey.GetValue("").ToString();
                        if (excelVersion.IndexOf("15") != -1)
                        {
                            version = 15;                        
                        }
                        else if (excelVersion.IndexOf("14") != -1)
                        {
                            version = 14;                        
                        }
                        else if (excelVersion.IndexOf("12") != -1)
                        {
                            version = 12;                        
                        }
                        else
                        {
                            version = 11;
                        }
                    }
                }
                return version;
            }
            catch
            {
                 return version;
            }
        }
    }
}
