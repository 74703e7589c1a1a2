/*
 * Checks WPFUtils logic against an in-process gateway server and checks the x:Static references in
 * the parts' XAML by reflection. xUnit builds a new WPFUtilsTests instance for each test, so each
 * test gets its own server, started in the constructor and stopped in Dispose. LogIn builds a
 * wrapper for that server and authenticates before the licence calls use it. The XAML check finds
 * the solution root, reads each numbered part's XAML and resolves each clr-namespace reference to
 * a type, which must hold a public static property or field of the referenced name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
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
            // The port string is the one the constructor's server listens on, so the wrapper talks
            // to this test's server.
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
            // The gateway's answer comes back through this event, not through the return value, so
            // the handler records it and signals the waiting test.
            licenseWrapper.LoadLicenseFileEvent += (sender, result) => { loaded = result; done.Set(); };
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<license />");

            // True here means the file was read and sent. The refusal is then awaited for up to
            // ten seconds and must arrive as false.
            Assert.True(licenseWrapper.LoadLicenseFile(file));
            Assert.True(done.Wait(10000));
            Assert.False(loaded);
            // A path that doesn't exist gives false.
            Assert.False(licenseWrapper.LoadLicenseFile(file + ".missing"));
            File.Delete(file);
        }

        [Fact]
        public void SensorResultsInfo_CalculatesTheFiguresOfItsCounts()
        {
            var info = new SensorResultsInfo { SensorResult = new QueryStatisticsResult() };
            // Counts 3, 7 and 5 give minimum 3, maximum 7, total 15 and average 15 / 3 = 5.
            info.SensorResult.Counts = new uint[] { 3, 7, 5 }.Select(count => new QueryStatisticsResultItem { Count = count, Timestamp = new DateTime(2024, 5, 1) }).ToArray();

            info.CalculateReportData();
            // The assertions expect Copy to give the copy its own Counts items: setting the copy's
            // first count to 100 leaves the original at 3, and the copy still reports a total of
            // 15.
            SensorResultsInfo copy = info.Copy();
            copy.SensorResult.Counts[0].Count = 100;

            Assert.Equal(new double[] { 3, 7, 15, 5 }, new double[] { info.Minimum, info.Maximum, info.Total, info.Average });
            Assert.Equal(3u, info.SensorResult.Counts[0].Count);
            Assert.Equal(15, copy.Total);
        }
    }

    /// <summary>Every {x:Static} in the parts' XAML names a public static member, the only kind WPF finds
    /// when it loads the page. Read by reflection from the XAML files; no WPF type is loaded.</summary>
    public class XamlStaticTests
    {
        [Fact]
        public void XStaticReferences_NamePublicStaticMembers()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory ends with a separator, and without TrimEnd GetDirectoryName would give
            // back the same folder, so the loop would never climb.
            while (!File.Exists(Path.Combine(root, "VideoAnalyticsClient.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var found = new List<string>();
            var notPublicStatic = new List<string>();
            // Parts are top-level folders whose names start with three digits and an underscore.
            foreach (string part in Directory.GetDirectories(root).Where(dir => Regex.IsMatch(Path.GetFileName(dir), @"^\d{3}_")))
            {
                // Single requires exactly one project file per part, and its AssemblyName is used
                // when a namespace mapping names no assembly.
                string ownAssembly = Regex.Match(File.ReadAllText(Directory.GetFiles(part, "*.csproj").Single()), "<AssemblyName>(.*)</AssemblyName>").Groups[1].Value;
                foreach (string xaml in Directory.GetFiles(Path.Combine(part, "src"), "*.xaml", SearchOption.AllDirectories))
                    foreach (XAttribute attribute in XDocument.Load(xaml).Descendants().Attributes())
                        foreach (Match reference in Regex.Matches(attribute.Value, @"\{x:Static\s+(?:Member=)?(\w+):([\w.+]+)\.(\w+)\s*\}"))
                        {
                            // Only clr-namespace prefixes: WPF's own namespaces (SystemColors and the like) can't be loaded under Mono.
                            XNamespace ns = attribute.Parent.GetNamespaceOfPrefix(reference.Groups[1].Value);
                            // ns is null when the prefix isn't declared, and the match fails for
                            // non-CLR namespaces, so both are skipped.
                            Match clr = Regex.Match(ns == null ? string.Empty : ns.NamespaceName, @"^clr-namespace:([^;]+)(?:;assembly=(.+))?$");
                            if (!clr.Success)
                                continue;
                            // For {x:Static local:Outer+Inner.Name}, group 2 is Outer+Inner, the
                            // nested-type form GetType takes, and group 3 is Name. Passing true
                            // makes a type that can't be resolved fail the test.
                            Type type = Assembly.Load(clr.Groups[2].Success ? clr.Groups[2].Value : ownAssembly).GetType(clr.Groups[1].Value + "." + reference.Groups[2].Value, true);
                            string name = Path.GetFileName(xaml) + ": " + reference.Value;
                            found.Add(name);
                            // Only fields and properties count, so a public static method of that
                            // name is still listed.
                            if (!type.GetMember(reference.Groups[3].Value, BindingFlags.Public | BindingFlags.Static).Any(member => member is PropertyInfo || member is FieldInfo))
                                notPublicStatic.Add(name);
                        }
            }

            // Proves the scan reached the parts, so an empty failure list can't come from finding
            // nothing.
            Assert.Contains(found, name => name.StartsWith("VideoSummaryControl.xaml"));
            Assert.Empty(notPublicStatic);
        }
    }
}
