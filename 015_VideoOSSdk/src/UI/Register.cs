using System;
using Microsoft.Win32;

namespace VideoOS.Sdk.UI
{
    /// <summary>
    /// Adds and removes the registry keys that let COM containers offer a control as an ActiveX
    /// control; called from the controls' ComRegisterFunction and ComUnregisterFunction.
    /// </summary>
    internal static class Register
    {
        public static void ComRegister(Type t)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + t.GUID.ToString("B")))
            {
                key.CreateSubKey("Control").Close();
                using (RegistryKey miscStatus = key.CreateSubKey("MiscStatus"))
                {
                    miscStatus.SetValue("", "131457");
                }
            }
        }

        public static void ComUnregister(Type t)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + t.GUID.ToString("B"), true))
            {
                if (key == null)
                    return;
                key.DeleteSubKey("Control", false);
                key.DeleteSubKey("MiscStatus", false);
            }
        }
    }
}
