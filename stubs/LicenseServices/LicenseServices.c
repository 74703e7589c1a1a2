/* Stands in for the maker's native LicenseServices.dll, which validates licence files and gives the
 * machine's installation codes. It holds no licence logic and refuses every check: the error code is
 * never zero, no installation code is written back and no SUP is granted. */

#define LICENSE_REFUSED (-1)

void ValidateLicense(const char *licenseFilePath, int forceOpen, int *error, unsigned char *installationCodes, int *installationCodesLength)
{
    *error = LICENSE_REFUSED;
    *installationCodesLength = 0;
}

void ValidateLicenseSUP(const char *licenseFilePath, int forceOpen, int *error, int *hasSup)
{
    *error = LICENSE_REFUSED;
    *hasSup = 0;
}
