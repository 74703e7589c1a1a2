/*
 * Holds a license's serial number, expiry date, demo flag and per-SKU licenses;
 * IDataService.CreateSKUReport delivers one of these.
 */
using System;
using System.Collections.Generic;


namespace MiraTia.Data.Contracts
{
    public interface ILicenseInfo:IMiraTiaModel
    {
        bool IsDemo { get; set; }
        string SerialNumber { get; set; }
        DateTime ExpirationDate { get; set; }
        IEnumerable<ISkuLicenseInfo> SkuLicensesList { get; set; }
    }
}
