/*
 * Model contract that links one sensor, by name and uint id, to its site, SKU names, license flag,
 * description and license GUID strings.
 */
using System.Collections.Generic;

namespace MiraTia.Data.Contracts
{
    public interface ISkuResourceInfo : IMiraTiaModel
    {
        string SensorName { get; set; }
        uint SensorId { get; set; }
        string SKUNames { get; set; }
        string SiteName { get; set; }
        bool HasLicense { get; set; }
        string LicenseDescription { get; set; }
        IEnumerable<string> LicensesGuid { get; set; }
    }
}
