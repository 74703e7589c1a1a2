/*
 * Checks PluginInfoParser.InitVmsConnectionInfo, which turns a Parameters XML string, a plug-in
 * type and an ID into connection info. The tests cover the Milestone field mapping with its
 * defaults, a Genetec edition that changes the plug-in type to GenetecSC, and an absent parameter.
 * Each test builds its XML with the Xml helper.
 */
using BaseVideoPlugin;
using Xunit;

namespace Tests
{
    public class BaseVideoPluginTests
    {
        /// <summary>
        /// Reads the arguments as name/value pairs, so it needs an even count. Values go in
        /// unescaped, so they must hold no quotes or angle brackets. Xml("A", "1") gives
        /// &lt;Parameters&gt;&lt;Parameter Name="A" Value="1" /&gt;&lt;/Parameters&gt;.
        /// </summary>
        private static string Xml(params string[] nameValues)
        {
            var sb = new System.Text.StringBuilder("<Parameters>");
            for (int i = 0; i < nameValues.Length; i += 2)
                sb.AppendFormat("<Parameter Name=\"{0}\" Value=\"{1}\" />", nameValues[i], nameValues[i + 1]);
            return sb.Append("</Parameters>").ToString();
        }

        [Fact]
        public void InitVmsConnectionInfo_ReadsMilestoneParameters()
        {
            // The port is given as "image server port" and still ends up in Port, so this test
            // expects parameter names to match regardless of case.
            var info = PluginInfoParser.InitVmsConnectionInfo(Xml("Image Server Address", "10.0.0.5", "image server port", "8080",
                "Domain", "corp", "User", "admin", "Password", "pw", "Authentication", "Basic", "XProtect Edition", "Corporate"),
                VideoPluginType.Milestone, 7);

            Assert.Equal(7, info.ID);
            Assert.Equal("10.0.0.5", info.Address);
            Assert.Equal(8080u, info.Port);
            Assert.Equal("admin", info.UserName);
            Assert.Equal("Corporate", info.MilestoneType);
            Assert.False(info.IsWinAuthentication);
            Assert.Equal(VideoPluginType.Milestone, info.VideoPlugin_Type);
            // No parameter sets MaxThumbnails or FetchThumbnails, so these two asserts pin the
            // parser's defaults.
            Assert.Equal(9999u, info.MaxThumbnails);
            Assert.True(info.FetchThumbnails);
        }

        [Fact]
        public void InitVmsConnectionInfo_GenetecEditionPicksSecurityCenter()
        {
            var info = PluginInfoParser.InitVmsConnectionInfo(Xml("Genetec Server Address", "gsc", "Genetec Server Port", "5500",
                "Genetec Server Edition", "Security Center"), VideoPluginType.Genetec, 1);

            Assert.Equal("gsc", info.Address);
            Assert.Equal(5500u, info.Port);
            Assert.Equal(VideoPluginType.GenetecSC, info.VideoPlugin_Type);
        }

        [Fact]
        public void InitVmsConnectionInfo_MissingParameterGivesEmptyValueAndPortZero()
        {
            // Only the address is supplied, so the absent port must read as 0 and the absent user
            // as an empty string rather than null.
            var info = PluginInfoParser.InitVmsConnectionInfo(Xml("Image Server Address", "host"), VideoPluginType.Milestone, 2);

            Assert.Equal("host", info.Address);
            Assert.Equal(0u, info.Port);
            Assert.Equal(string.Empty, info.UserName);
        }
    }
}
