/*
 * Checks that InstallHelperDBUtils finds the highest SQL Native Client listed under the ODBC
 * drivers registry key, and that it builds connection strings for the provider chosen with
 * SetSqlProvider. The test writes the registry key itself and deletes it in finally. It also
 * restores the provider there, because SetSqlProvider is static and the choice stays for the rest
 * of the process.
 */
using System;
using CommonInstallUtils;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class CommonInstallUtilsTests
    {
        private const string OdbcDriversKey = "SOFTWARE\\ODBC\\ODBCINST.INI\\ODBC Drivers";

        [Fact]
        public void HighestNativeClientInRegistry_ChoosesTheProviderOfTheConnectionString()
        {
            // With the key not yet written no client is found, so the machine must start without
            // these driver entries.
            Assert.Equal(NativeClientVersion.Unknown, InstallHelperDBUtils.GetHighestInstalledNativeClientVersion());

            using (RegistryKey drivers = Registry.LocalMachine.CreateSubKey(OdbcDriversKey))
            {
                // Native Client 11.0 must outrank the older SQL Native Client, and the unrelated
                // driver must be ignored. The expected result is NativeClient2014SP2, which yields
                // provider SQLNCLI11.
                drivers.SetValue("SQL Server Native Client 11.0", "Installed");
                drivers.SetValue("SQL Native Client", "Installed");
                drivers.SetValue("Some Other Driver", "Installed");
            }
            try
            {
                NativeClientVersion highest = InstallHelperDBUtils.GetHighestInstalledNativeClientVersion();
                Assert.Equal(NativeClientVersion.NativeClient2014SP2, highest);

                InstallHelperDBUtils.SetSqlProvider(highest);
                Assert.Equal("Provider=SQLNCLI11;Data Source=srv\\inst;Network Library=DBMSSOCN;Initial Catalog=TelreTo2;User ID=sa;Password=pw",
                    InstallHelperDBUtils.CreateConnectionString("srv\\inst", "sa", "pw", "TelreTo2"));

                // Unknown falls back to the oldest provider; an empty user means Windows authentication.
                InstallHelperDBUtils.SetSqlProvider(NativeClientVersion.Unknown);
                Assert.Equal("Provider=SQLNCLI;Data Source=srv;Network Library=DBMSSOCN;Initial Catalog=master;Trusted_Connection=yes;",
                    InstallHelperDBUtils.CreateConnectionString("srv", string.Empty, null, "master"));
            }
            finally
            {
                // Puts back the provider that later code expects. Passing false to
                // DeleteSubKeyTree means no exception if the key is already gone.
                InstallHelperDBUtils.SetSqlProvider(NativeClientVersion.NativeClient2014SP2);
                Registry.LocalMachine.DeleteSubKeyTree(OdbcDriversKey, false);
            }
        }
    }
}
