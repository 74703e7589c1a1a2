namespace UpgradeHelper.MigrationReadiness
{
    /// <summary>
    /// Status codes of the native LicenseServices library. Inside this namespace it stands before
    /// MiraTia.Data.Contracts.Common_Data.CommonEnums, whose LicenseStatus holds the gateway's codes.
    /// </summary>
    public static class CommonEnums
    {
        public enum LicenseStatus
        {
            E_OK = 0,
            E_EXPIRED,
            E_GLOBAL_EXPIRED,
            E_CORRUPTED,
            E_IN_USE,
            E_CLOCK_TAMPERED
        }
    }
}
