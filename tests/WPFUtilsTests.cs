using System;
using System.IO;
using System.Linq;
using System.Threading;
using WPFUtils;
using WPFUtils.Licensing;
using WSManager;
using WSManager.ViGateway;
using Xunit;

namespace Tests
{
    /// <summary>WPFUtils' plain logic: the licence calls against the gateway stand-in (which holds no
    /// licence) and the statistics report figures.</summary>
    [Collection("ViGatewayWrapper")]
    public class WPFUtilsTests : IDisposable
    {
        private readonly int _port = LoginControlTests.FreePort();
        private readonly GatewayServer.Server _server;

        public WPFUtilsTests()
        {
            _server = new GatewayServer.Server(_port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GatewayServer.xml"));
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
        }

        private ViGatewayWrapper LogIn()
        {
            ViGatewayWrapper wrapper = ViGatewayWrapper.Instance("127.0.0.1", null, _port.ToString(), null, "admin", "admin", false);
            wrapper.CheckUserAuthentication();
            return wrapper;
        }

        [Fact]
        public void LoginLicenceCheck_LeadsAGatewayWithoutLicenceToTheNoLicenceDialog()
        {
            ViGatewayWrapper wrapper = LogIn();

            Assert.Equal(LicenseErrorStatusResponse.NoLicense, LicenseInfo.CheckLicense(wrapper));
            Assert.False(LicenseInfo.IsAvailableLicense(wrapper.WSViGateway, LicenseInfo.GarsaRen_Offline.ToString()));
        }

        [Fact]
        public void LoadLicenseFile_SendsTheFileAndReportsTheGatewayRefusingIt()
        {
            var licenseWrapper = new LicenseWrapper(LogIn());
            licenseWrapper.RegisterEvents();
            bool? loaded = null;
            var done = new ManualResetEventSlim();
            licenseWrapper.LoadLicenseFileEvent += (sender, result) => { loaded = result; done.Set(); };
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<license />");

            Assert.True(licenseWrapper.LoadLicenseFile(file));
            Assert.True(done.Wait(10000));
            Assert.False(loaded);
            Assert.False(licenseWrapper.LoadLicenseFile(file + ".missing"));
            File.Delete(file);
        }

        [Fact]
        public void SensorResultsInfo_CalculatesTheFiguresOfItsCounts()
        {
            var info = new SensorResultsInfo { SensorResult = new QueryStatisticsResult() };
            info.SensorResult.Counts = new uint[] { 3, 7, 5 }.Select(count => new QueryStatisticsResultItem { Count = count, Timestamp = new DateTime(2024, 5, 1) }).ToArray();

            info.CalculateReportData();
            SensorResultsInfo copy = info.Copy();
            copy.SensorResult.Counts[0].Count = 100;

            Assert.Equal(new double[] { 3, 7, 15, 5 }, new double[] { info.Minimum, info.Maximum, info.Total, info.Average });
            Assert.Equal(3u, info.SensorResult.Counts[0].Count);
            Assert.Equal(15, copy.Total);
        }
    }
}
