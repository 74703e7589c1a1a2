/*
 * Turns a VMS configuration XML string into a VMSConnectionInfo and answers whether a plugin type
 * is supported. InitVmsConnectionInfo loads the XML, then uses GetElementValue to look up root
 * children by their Name attribute, choosing which address, port and flag keys to read from the
 * plugin type; domain, user, password and the edition key read into MilestoneType are read for
 * every type. VmsPluginSupported is a fixed membership test over enum values.
 */
using System;
using System.Xml;

namespace BaseVideoPlugin
{
    public class PluginInfoParser
    {
        private const string PARAM_SERVER_ADRESS = "Image Server Address";
        private const string PARAM_FAILOVER_ADRESS = "Failover Server Address";
        private const string PARAM_SERVER_PORT = "Image Server Port";
        private const string PARAM_DOMAIN = "Domain";
        private const string PARAM_USER = "User";
        private const string PARAM_PASSWORD = "Password";
        //used for Nextiva video plugin
        private const string NEXTIVA_SERVER_ADRESS  = "Nextiva Server Address";
        private const string NEXTIVA_SERVER_PORT = "Nextiva Server Port";
        private const string CISCO_VSOM_SERVER_ADDRESS = "VSOM Address";
        private const string GENETEC_SERVER_ADDRESS = "Genetec Server Address";
        private const string ISS_SERVER_ADDRESS = "Image Server Name";
        private const string GENETEC_SERVER_PORT = "Genetec Server Port";
        private const string GENETEC_SERVER_EDITION = "Genetec Server Edition";
        private const string PARAM_AUTHENTICATION = "Authentication";
        private const string MILESTONE_SERVER_EDITION = "XProtect Edition";
        private const string HANWHA_SERVER_ADDRESS = "System Manager Address";
        private const string PORT = "Port";
        private const string HTTPS = "HTTPS";

        public static VMSConnectionInfo InitVmsConnectionInfo(string xmlInfo, VideoPluginType PluginType, int vmsId)
        {
            XmlDocument d = new XmlDocument();
            // With no resolver, LoadXml fetches no external DTDs or entities; malformed XML still
            // throws XmlException to the caller.
            d.XmlResolver = null;
            d.LoadXml(xmlInfo);
            XmlElement allParameters = d.DocumentElement;
            string address = string.Empty;
            string backupAddress = string.Empty;
            // 80 survives only in the two branches that read no port key: uint.TryParse writes 0
            // when the text is missing or not a number, as in every branch below that parses a
            // port.
            uint port = 80;

            // Stays 0 for every type except the one whose branch reads the HTTPS key.
            uint https = 0;

            // Only the fallback branch rewrites this, matching the Authentication value
            // case-sensitively; the dedicated branches keep true.
            bool isWinAuthentication = true;
            VideoPluginType vpType = PluginType;
            if (PluginType == VideoPluginType.Verint)
            {
                address = GetElementValue(allParameters, NEXTIVA_SERVER_ADRESS);
                uint.TryParse(GetElementValue(allParameters, NEXTIVA_SERVER_PORT), out port);
            }
            else if (PluginType == VideoPluginType.CiscoVSOM)
            {
                address = GetElementValue(allParameters, CISCO_VSOM_SERVER_ADDRESS);
            }
            else if (PluginType == VideoPluginType.ISS)
            {
                address = GetElementValue(allParameters, ISS_SERVER_ADDRESS);
            }
            else if (PluginType == VideoPluginType.Genetec || PluginType == VideoPluginType.GenetecSC)
            {
                address = GetElementValue(allParameters, GENETEC_SERVER_ADDRESS);
                uint.TryParse(GetElementValue(allParameters, GENETEC_SERVER_PORT), out port);
                // Either of the two types enters here and only the edition text decides which
                // leaves: matching the literal in any case gives the second, anything else,
                // including a missing key, the first.
                vpType = (GetElementValue(allParameters, GENETEC_SERVER_EDITION).ToLower() == "security center") ? VideoPluginType.GenetecSC : VideoPluginType.Genetec;
            }
            else if (PluginType == VideoPluginType.Hanwha)
            {
                address = GetElementValue(allParameters, HANWHA_SERVER_ADDRESS);
                uint.TryParse(GetElementValue(allParameters, PORT), out port);
                uint.TryParse(GetElementValue(allParameters, HTTPS), out https);
            }
            else if (PluginType == VideoPluginType.FlirLatitude)
            {
                address = GetElementValue(allParameters, PARAM_SERVER_ADRESS);
                uint.TryParse(GetElementValue(allParameters, PARAM_SERVER_PORT), out port);
                backupAddress = GetElementValue(allParameters, PARAM_FAILOVER_ADRESS);
            }
            else
            {
                address = GetElementValue(allParameters, PARAM_SERVER_ADRESS);
                uint.TryParse(GetElementValue(allParameters, PARAM_SERVER_PORT), out port);
                // An absent key gives an empty string, so a missing Authentication entry means
                // false.
                isWinAuthentication = (GetElementValue(allParameters, PARAM_AUTHENTICATION) == "Windows Authentication");
            }
             // Read for every type, each empty when its key is absent.
             string domain = GetElementValue(allParameters, PARAM_DOMAIN),
                    user = GetElementValue(allParameters, PARAM_USER),
                    pass = GetElementValue(allParameters, PARAM_PASSWORD);

            // Read whatever the type, so other types get an empty string unless the XML happens to
            // carry that key.
            string milestoneType = GetElementValue(allParameters, MILESTONE_SERVER_EDITION);

            // The initializer bypasses the struct constructors, so the thumbnail limit and
            // switch get the constructors' defaults here; NameFilterString, IsMiraTia and
            // WorkMode keep their default values.
            VMSConnectionInfo valnebexConnInfo = new VMSConnectionInfo
            {
                MaxThumbnails = 9999,
                FetchThumbnails = true,
                ID = vmsId,
                Address = address,
                FailoverServerAddress = backupAddress,
                Port = port,
                Domain = domain,
                UserName = user,
                Password = pass,
                VideoPlugin_Type = vpType,
                MilestoneType = milestoneType,
                IsWinAuthentication = isWinAuthentication,
                Https = https
            };
            return valnebexConnInfo;
        }

        /// <summary>
        /// Types not listed, such as None, Valnebex, Cisco, Axis, DVTel and FileVideoPlugin, report
        /// false.
        /// </summary>
        public static bool VmsPluginSupported(VideoPluginType pluginType)
        {
            // Alias members equal to a listed value also report true, while the file-plugin
            // aliases, both 18, report false.
            if (pluginType == VideoPluginType.Milestone || pluginType == VideoPluginType.MilestoneMIPSdk 
                || pluginType == VideoPluginType.Genetec
                || pluginType == VideoPluginType.GenetecSC
                || pluginType == VideoPluginType.Geutebruck
                || pluginType == VideoPluginType.CiscoVSOM
                || pluginType == VideoPluginType.Verint
                || pluginType == VideoPluginType.OnSSI
                || pluginType == VideoPluginType.Pelco
                || pluginType == VideoPluginType.ISS
                || pluginType == VideoPluginType.FlirLatitude
                || pluginType == VideoPluginType.Hanwha
                || pluginType == VideoPluginType.UltraIP)
            {
                return true;
            }
            return false;
        }

        private static string GetElementValue(XmlElement allElements, string elementName)
        {
            // Each root child must be an element carrying a Name attribute: a comment or text node
            // fails the cast and a nameless element throws on .Value.
            foreach (XmlElement element in allElements.ChildNodes)
            {
                // Names compare after ToLower on both sides, so "image server port" matches
                // PARAM_SERVER_PORT; the first match wins and element tag names are ignored.
                if (element.Attributes["Name"].Value.ToLower() == elementName.ToLower())
                {
                    // A matched element without Value yields empty, the same result as no match,
                    // so callers can't distinguish the two.
                    if (element.Attributes["Value"] != null)
                    return element.Attributes["Value"].Value;

                    return string.Empty;
                }
            }
            return string.Empty;
        }
    }
}
