/*
 * Plain data holders for licensing: a status that pairs an activation flag with an error response,
 * a machine id and host pair, and a record of contact fields. The two constructors copy their
 * arguments into public fields without checks. UserInfo has only a parameterless constructor, so
 * all its strings start null.
 */
namespace MiraTia.Data.Contracts.Common_Data
{
    public class LicenseStatus
    {
        public bool TryActivate;
        public CommonEnums.LicenseErrorStatusResponse LicenseErrorStatusResponse;

        public LicenseStatus(bool tryActivate, CommonEnums.LicenseErrorStatusResponse licenseErrorStatusResponse)
        {
            TryActivate = tryActivate;
            LicenseErrorStatusResponse = licenseErrorStatusResponse;
        }
    }

    public class GenerateIdInfo
    {
        public string MachineId;
        public string Host;
        public GenerateIdInfo(string machineId, string host)
        {
            MachineId = machineId;
            Host = host;
        }
    }

    public class UserInfo
    {
        public UserInfo()
        {
        }

        public string CompanyName;
        public string UserFirstName;
        public string UserLastName;
        public string StreetAddress1;
        public string StreetAddress2;
        public string ZipCode;
        public string City;
        public string Stated;
        public string Country;
        public string Phone1;
        public string Phone2;
        public string Email;
        public string WebAddress;
        public string Details;
    }
}
