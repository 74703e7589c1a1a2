namespace WPFUtils.Licensing
{
    /// <summary>
    /// Outcome of the login licence check (LicenseInfo.CheckLicense). NoLicense: the gateway holds
    /// no licence file, so the user is offered the way to licence activation.
    /// </summary>
    public enum LicenseErrorStatusResponse
    {
        Ok,
        Error,
        NoLicense,
    }

    /// <summary>
    /// Outcome of LicenseInfo.CheckLicenseValidity: the sensor or one of the rules is not licensed.
    /// </summary>
    public enum LicenseValidityStatus
    {
        Valid,
        SensorError,
        RuleError,
    }

    /// <summary>
    /// What the user did in the no-licence dialog (LicenseInfo.ShowNoLicenseDlg).
    /// </summary>
    public enum NoLicenseMessageStatus
    {
        MachineIdGenerate,
        LicenseLoad,
        Cancel,
        Error,
    }
}
