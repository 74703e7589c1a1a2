/*
 * Immutable event payload wrapping an ILicenseInfo instance, assigned once in the constructor and
 * read-only outside.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class SkuLicenseEventArgs : EventArgs
    {
        public ILicenseInfo LicenseInfo { get; private set; }
        public SkuLicenseEventArgs(ILicenseInfo licenseInfo)
        {
            LicenseInfo = licenseInfo;
        }
    }
}
