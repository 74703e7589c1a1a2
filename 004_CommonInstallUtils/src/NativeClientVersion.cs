namespace CommonInstallUtils
{
    /// <summary>
    /// SQL Server Native Client versions, in rising order: GetHighestInstalledNativeClientVersion
    /// compares them with "&lt;".
    /// </summary>
    public enum NativeClientVersion
    {
        Unknown,
        NativeClient2005,
        NativeClient2008R2,
        NativeClient2014SP2,
        NativeClient2017
    }
}
