/*
 * Model contract for one SKU license, where every field is a string, including consumed, purchased
 * and expiration date.
 */
namespace MiraTia.Data.Contracts
{
    public interface ISkuLicenseInfo : IMiraTiaModel
    {
        string SKULicenseName { get; set; }
        string SKULicenseDescription { get; set; }
        string SKULicenseConsumed { get; set; }
        string SKULicensePurchased { get; set; }
        string SKULicenseExpirationDate { get; set; }
    }
}
