namespace UpgradeHelper {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("UpgradeHelper.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No error.
        /// </summary>
        internal static string Res_NoError {
            get {
                return ResourceManager.GetString("Res_NoError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The license has expired.
        /// </summary>
        internal static string Res_LicenseExpired {
            get {
                return ResourceManager.GetString("Res_LicenseExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The license file is corrupted.
        /// </summary>
        internal static string Res_LicenseFileError {
            get {
                return ResourceManager.GetString("Res_LicenseFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The license is in use. Check the license file permissions.
        /// </summary>
        internal static string Res_CheckLicPermissions {
            get {
                return ResourceManager.GetString("Res_CheckLicPermissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The system time was changed. The license cannot be validated.
        /// </summary>
        internal static string Res_LicErrorTimeChanged {
            get {
                return ResourceManager.GetString("Res_LicErrorTimeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid license.
        /// </summary>
        internal static string Res_NoValidLic {
            get {
                return ResourceManager.GetString("Res_NoValidLic", resourceCulture);
            }
        }
    }
}
