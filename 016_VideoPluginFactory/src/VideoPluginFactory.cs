/*
 * Turns a VMSConnectionInfo into a concrete VideoPlugin and maps plugin types to display names,
 * web-server keys and GUIDs. CreateVideoPlugin switches on VideoPlugin_Type: most types pass a
 * VmsUtils install check and then get a VMSGeneralPlugin, while Milestone, CiscoVSOM, Genetec,
 * GenetecSC and Axis load a plugin DLL by path and construct a named type through reflection with
 * connInfo. A null result means a check or load failed, and types without a case throw.
 * CheckVMSSDK reuses this to probe an SDK, and GetVMSDomain reads a domain attribute from an XML
 * string.
 */
using System;
using System.Reflection;
using BaseVideoPlugin;
using log4net;
using VMSAdapterPlugin;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using MiraTia.Utils;

namespace VideoPluginFactory
{
    public class VideoPluginFactory
    {
        #region Plugin NAME
        /// <summary>
        /// Each name is lowercased by GetVMSWebServerNameByType, e.g. GENETEC_SC_PLUGIN gives
        /// "genetecsc" and CISCO_VSM_PLUGIN gives "ciscovsm".
        /// </summary>
        static readonly string MILESTONE_PLUGIN = "Milestone";
        static readonly string ONSSI_PLUGIN = "OnSSI";
        static readonly string VALNEBEX_PLUGIN = "Valnebex";
        static readonly string GENETEC_PLUGIN = "Genetec";
        static readonly string GENETEC_SC_PLUGIN = "GenetecSC";
        static readonly string CISCO_PLUGIN = "Cisco";
        static readonly string CISCO_VSM_PLUGIN = "CiscoVSM";
        static readonly string AXIS_PLUGIN = "Axis";
        static readonly string DVTEL_PLUGIN = "DVTel";
        static readonly string VERINT_PLUGIN = "Verint";
        static readonly string PELCO_PLUGIN = "Pelco";
        static readonly string GEUTEBRUCK_PLUGIN = "Geutebruck";
        static readonly string ISS_PLUGIN = "ISS";
        static readonly string FLIR_LATITUDE_PLUGIN = "FlirLatitude";
        static readonly string HANWHA_PLUGIN = "Hanwha";
        static readonly string ULTRAIP_PLUGIN = "UltraIP";
        #endregion

        //log4net object (for logging)
        ILog s_log = log4net.LogManager.GetLogger(typeof(VideoPluginFactory));
		public VideoPluginFactory()
		{
		}
        #region PUBLIC_ROUTINE
        /// <summary>
        /// Returns null when a vendor check or a reflective load fails and throws
        /// NotImplementedException for types without a case; for example VideoPluginType.Cisco has
        /// a display name and web-server key but no case here, so it reaches default and throws.
        /// </summary>
        public static VideoPlugin CreateVideoPlugin(VMSConnectionInfo connInfo)
        {
            try
            {
                // A local logger, because this static method cannot use the instance field s_log.
                ILog s_log = LogManager.GetLogger(typeof(VideoPluginFactory));
                s_log.Debug("CreateVideoPlugin - VideoPlugin_Type: " + connInfo.VideoPlugin_Type);
                // Passed to Activator.CreateInstance, so each reflectively loaded type needs a
                // public constructor taking one VMSConnectionInfo; otherwise the
                // MissingMethodException is caught below, logged, and null is returned.
                object[] constructorParameters = { connInfo };

                switch (connInfo.VideoPlugin_Type)
                {
                    case VideoPluginType.Milestone: // Milestone
                        // IsMilestoneInstalled also loads the SDK assembly and runs outside the
                        // inner try, so a failed load there goes to the outer catch and is
                        // rethrown instead of becoming null.
                        if (IsMilestoneInstalled())
                        {
                            try
                            {
                                // LoadFrom resolves this relative path against the current
                                // directory. If GetType finds no such type it returns null,
                                // CreateInstance then throws ArgumentNullException, and the catch
                                // turns that into a logged null; a type that is not a VideoPlugin
                                // fails the cast the same way.
                                Assembly ObjAssemblyByFile = Assembly.LoadFrom("MilestonePlugin.dll");
                                Type ObjTypeByFile = ObjAssemblyByFile.GetType("MilestonePlugin.MilestonePlugin");
                                return (VideoPlugin)Activator.CreateInstance(ObjTypeByFile, constructorParameters);
                            }
                            catch (Exception ex)
                            {
                                s_log.Error("CreateVideoPlugin error: " + ex.Message);
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    case VideoPluginType.MilestoneMIPSdk: // Milestone
                        // No install check: MilestoneMIPSdk always gets the general adapter,
                        // unlike the reflective Milestone case above.
                        return new VMSGeneralPlugin(connInfo);
                    case VideoPluginType.Pelco:
                        // Either of the two IsInstalled queries passing is enough to build the
                        // adapter; only when both fail is null returned.
                        if ((VmsUtils.IsInstalled("Pelco", string.Empty, string.Empty, string.Empty)) || 
                            (VmsUtils.IsInstalled("SDK", string.Empty, string.Empty, "Pelco")))
                        {
                            return new VMSGeneralPlugin(connInfo);
                        }
                        else
                        {
                            return null;
                        }
                    case VideoPluginType.Geutebruck:
                        // Accepted if either IsInstalled or IsInstalled64 reports G-Core-SDK.
                        if ((VmsUtils.IsInstalled("G-Core-SDK", string.Empty, string.Empty, string.Empty)) || 
                            (VmsUtils.IsInstalled64("G-Core-SDK", string.Empty, string.Empty, string.Empty)))
                        {
                            return new VMSGeneralPlugin(connInfo);
                        }
                        else
                        {
                            return null;
                        }
					case VideoPluginType.OnSSI:
                        if (!VmsUtils.IsInstalled("OnSSI", string.Empty, string.Empty, string.Empty))
                        {
                            return null;
                        }
                        return new VMSGeneralPlugin(connInfo);
                    case VideoPluginType.Valnebex:
                        // Valnebex and both UltraIP types skip any install check and always get the
                        // general adapter.
                        return new VMSGeneralPlugin(connInfo);
                    case VideoPluginType.Verint:
                        // As with Pelco, either query passing builds the adapter; the second uses
                        // the generic "SDK" name with "Verint" as its fourth argument.
                        if ((VmsUtils.IsInstalled("Nextiva", string.Empty, string.Empty, string.Empty)) ||
                            (VmsUtils.IsInstalled("SDK", string.Empty, string.Empty, "Verint")))
                        {
                            return new VMSGeneralPlugin(connInfo);
                        }
                        else
                        {
                            return null;
                        }
                    case VideoPluginType.UltraIP2:
                        return new VMSGeneralPlugin(connInfo);
                    case VideoPluginType.Hanwha:
                        // Hanwha accepts either of two SDK names before building the general
                        // adapter.
                        if ((VmsUtils.IsInstalled("SSM_MediaSDK", string.Empty, string.Empty, string.Empty)) || 
                            (VmsUtils.IsInstalled("SSM Client SDK", string.Empty, string.Empty, string.Empty)))
                        {
                            return new VMSGeneralPlugin(connInfo);
                        }
                        else
                        {
                            return null;
                        }
                    case VideoPluginType.UltraIP:
                        return new VMSGeneralPlugin(connInfo);
                    case VideoPluginType.CiscoVSOM:
                        // The Cisco check uses its own VmsUtils helper; the DLL load and
                        // construction then follow the same try, log and return-null pattern as
                        // Milestone.
                        if (!VmsUtils.IsInstalledCiscoMultiPane())
                        {
                            return null;
                        }
                        try
                        {
                            Assembly ObjAssemblyByFile = Assembly.LoadFrom("Cisco2Plugin.dll");
                            Type ObjTypeByFile = ObjAssemblyByFile.GetType("Cisco2Plugin.Cisco2UserPlugin");
                            return (VideoPlugin)Activator.CreateInstance(ObjTypeByFile, constructorParameters);
                        }
                        catch (Exception ex)
                        {
                            s_log.Error("CreateVideoPlugin error: " + ex.Message);
                            return null;
                        }

                    case VideoPluginType.DVTel:
                        // DVTel is checked under SDKPack and UrbanShield, the name
                        // GetVMSNameByType also shows for this type.
                        if (!VmsUtils.IsInstalled("SDKPack", "UrbanShield", string.Empty, string.Empty))
                        {
                            return null;
                        }
                        else
                        {
                            return new VMSGeneralPlugin(connInfo);
                        }
                    case VideoPluginType.Genetec:
                        if (!VmsUtils.IsInstalled("Genetec", "Omnicast", string.Empty, string.Empty))
                        {
                            return null;
                        }
                        else
                        {
                            try
                            {
                                Assembly ObjAssemblyByFile = Assembly.LoadFrom("GenetecPlugin.dll");
                                Type ObjTypeByFile = ObjAssemblyByFile.GetType("GenetecPlugin.GenetecPlugin");
                                return (VideoPlugin)Activator.CreateInstance(ObjTypeByFile, constructorParameters);
                            }
                            catch (Exception ex)
                            {
                                s_log.Error("CreateVideoPlugin error: " + ex.Message);
                                return null;
                            }
                        }
                            
                    // The unconditional LoadFrom below runs before the version check and outside
                    // any inner try, so a missing GenetecSCPlugin.dll reaches the outer catch and
                    // is rethrown rather than returning null; the later LoadFrom of the same path
                    // returns the assembly already loaded. The version check is called with 5 and
                    // 3.
                    case VideoPluginType.GenetecSC:
                        // Load the plugin specific assemblies
                        Assembly.LoadFrom("GenetecSCPlugin.dll");
                        if (!VmsUtils.IsInstalledSpecificVersionOrHigher("Genetec Security", "SDK", 5, 3))
                        {
                            return null;
                        }
                        else
                        {
                            try
                            {
                                Assembly ObjAssemblyByFile = Assembly.LoadFrom("GenetecSCPlugin.dll");
                                Type ObjTypeByFile = ObjAssemblyByFile.GetType("GenetecSCPlugin.GenetecSCPlugin");
                                return (VideoPlugin)Activator.CreateInstance(ObjTypeByFile, constructorParameters);
                            }
                            catch (Exception ex)
                            {
                                s_log.Error("CreateVideoPlugin error: " + ex.Message);
                                return null;
                            }
                        }

                    case VideoPluginType.Axis:
                        // Axis has no install check, so null comes only from a failed load, type
                        // lookup or construction.
                        try
                        {
                            Assembly ObjAssemblyByFile = Assembly.LoadFrom("AxisPlugin.dll");
                            Type ObjTypeByFile = ObjAssemblyByFile.GetType("AxisPlugin.AxisPlugin");
                            return (VideoPlugin)Activator.CreateInstance(ObjTypeByFile, constructorParameters);
                        }
                        catch (Exception ex)
                        {
                            s_log.Error("CreateVideoPlugin error: " + ex.Message);
                            return null;
                        }
                    // ISS, FlirLatitude and FileVideoPlugin also build the general adapter without
                    // any install check.
                    case VideoPluginType.ISS:
                    case VideoPluginType.FlirLatitude:
                    case VideoPluginType.FileVideoPlugin:
                        return new VMSGeneralPlugin(connInfo);
                    // Reached by any type without a case, e.g. Cisco, CiscoMultiPane or None;
                    // CheckVMSSDK turns this exception into false.
                    default:
                        throw new NotImplementedException("Desired plugin type: " + connInfo.VideoPlugin_Type +
                                                          "is not implemented yet");
                }
            }
            catch (System.Exception particular) 
			{
                // Every exception that escapes the inner handlers, including
                // NotImplementedException from default and failed loads outside the inner try
                // blocks, leaves the method here.
                throw particular;
			}
        }

        // To simple out the process only check setup information
        private static bool IsMilestoneInstalled()
        {
            // Returns true as soon as one location is non-empty and its assembly loads. The first
            // location is a directory to which VideoOS.SDK.dll is appended, while the Win7
            // location is passed to LoadFile as the whole path.
            string mlocation = VmsUtils.GetMilestoneSDKLocation();
            if (mlocation != string.Empty)
            {
                Assembly.LoadFile(mlocation + "\\VideoOS.SDK.dll");       
                return true;
            }
            mlocation = VmsUtils.GetMilestoneWin7SDKLocation();
            if (mlocation != string.Empty)
            {
                // The Win7 location uses '|' as its separator, e.g. "C:|SDK|a.dll" becomes
                // "C:\SDK\a.dll" before loading.
                mlocation = mlocation.Replace("|", "\\");
                Assembly.LoadFile(mlocation);
                return true;
            }
            // Neither location is set, so nothing is loaded and the Milestone case returns null.
            return false;
        }
        /// <summary>
        /// Probes the SDK by building a real plugin from connInfo and shutting it down at once.
        /// Null, NotImplementedException for a type without a case, or any error from loading,
        /// construction or ShutdownPlugin all give false.
        /// </summary>
        public static bool CheckVMSSDK(VMSConnectionInfo connInfo)
        {
            try
            {
                VideoPlugin newVideoPluginObj = CreateVideoPlugin(connInfo);
                if (newVideoPluginObj == null)
                    return false;
                newVideoPluginObj.ShutdownPlugin();
                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// NONE maps to a localized label; unlisted types such as Pelco, ISS, Milestone2's sibling
        /// UltraIP2 and Valnebex variants without a case return an empty string.
        /// </summary>
        public static string GetVMSNameByType(VideoPluginType type)
        {
            // Display names differ from the lowercase keys of GetVMSWebServerNameByType, e.g.
            // DVTel shows as "UrbanShield" but keys as "dvtel".
            switch (type)
            {
                case VideoPluginType.None:
                    return Properties.Resource.RES_VMS_TYPE;
                case VideoPluginType.Milestone:
                    return "Milestone XProtect";
                case VideoPluginType.MilestoneMIPSdk:
                    return "Milestone MIP (version 5 or later)";
                case VideoPluginType.OnSSI:
                    return "OnSSI Ocularis";
                case VideoPluginType.Valnebex:
                    return "Valnebex ValnebexNet";
                case VideoPluginType.Genetec:
                    return "Genetec Omnicast";
                case VideoPluginType.GenetecSC:
                    return "Genetec Security Center";
                case VideoPluginType.Geutebruck:
                    return "Geutebruck";
                case VideoPluginType.Cisco:
                    return "Cisco VSM";
                case VideoPluginType.Axis:
                    return "Axis ACS";
                case VideoPluginType.DVTel:
                    return "UrbanShield";
                case VideoPluginType.Verint:
                    return "Verint";
                case VideoPluginType.CiscoVSOM:
                    return "Cisco Multi-Pane Video Surveillance Client";
                case VideoPluginType.FlirLatitude:
                    return "Flir Latitude";
                case VideoPluginType.Hanwha:
                    return "Hanwha SSM";
                case VideoPluginType.UltraIP:
                    return "UltraIP";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Both Milestone types share "milestone", and any type without a case, including None,
        /// gets uppercase "NONE" unlike the lowercase keys.
        /// </summary>
        public static string GetVMSWebServerNameByType(VideoPluginType type)
        {
            switch (type)
            {
                case VideoPluginType.Milestone:
                case VideoPluginType.MilestoneMIPSdk:
                    return MILESTONE_PLUGIN.ToLower();
                case VideoPluginType.OnSSI:
                    return ONSSI_PLUGIN.ToLower();
                case VideoPluginType.Valnebex:
                    return VALNEBEX_PLUGIN.ToLower();
                case VideoPluginType.Genetec:
                    return GENETEC_PLUGIN.ToLower();
                case VideoPluginType.GenetecSC:
                    return GENETEC_SC_PLUGIN.ToLower();
                case VideoPluginType.Cisco:
                    return CISCO_PLUGIN.ToLower();
                case VideoPluginType.CiscoVSOM:
                    return CISCO_VSM_PLUGIN.ToLower();
                case VideoPluginType.Axis:
                    return AXIS_PLUGIN.ToLower();
                case VideoPluginType.DVTel:
                    return DVTEL_PLUGIN.ToLower();
                case VideoPluginType.Verint:
                    return VERINT_PLUGIN.ToLower();
                case VideoPluginType.Pelco:
                    return PELCO_PLUGIN.ToLower();
                case VideoPluginType.Geutebruck:
                    return GEUTEBRUCK_PLUGIN.ToLower();
                case VideoPluginType.ISS:
                    return ISS_PLUGIN.ToLower();
                case VideoPluginType.FlirLatitude:
                    return FLIR_LATITUDE_PLUGIN.ToLower();
                case VideoPluginType.Hanwha:
                    return HANWHA_PLUGIN.ToLower();
                case VideoPluginType.UltraIP:
                    return ULTRAIP_PLUGIN.ToLower();
                default:
                    return "NONE";
            }
        }

        /// <summary>
        /// Compares the GUID against VmsUtils constants in order and returns the type of the first
        /// equal one; a GUID matching none of them gives None.
        /// </summary>
        public static VideoPluginType GetPluginType(Guid pluginGuid)
        {
            if (pluginGuid == VmsUtils.VAPMilestone)
                return VideoPluginType.Milestone;
            else if (pluginGuid == VmsUtils.VAPONSSI)
                return VideoPluginType.OnSSI;
            else if (pluginGuid == VmsUtils.VAPValnebex)
                return VideoPluginType.Valnebex;
            else if (pluginGuid == VmsUtils.VAPGenetec)
                return VideoPluginType.GenetecSC;
            else if (pluginGuid == VmsUtils.VAPGenetec)
                return VideoPluginType.Genetec;
            else if (pluginGuid == VmsUtils.VAPCisco)
                return VideoPluginType.CiscoMultiPane;
            else if (pluginGuid == VmsUtils.VAPCisco)
                return VideoPluginType.Cisco;
            else if (pluginGuid == VmsUtils.VAPDVTel)
                return VideoPluginType.DVTel;
            else if (pluginGuid == VmsUtils.VAPVerint)
                return VideoPluginType.Verint;
            else if (pluginGuid == VmsUtils.VAPPelco)
                return VideoPluginType.Pelco;
            else if (pluginGuid == VmsUtils.VAPGeutebruck)
                return VideoPluginType.Geutebruck;
            else if (pluginGuid == VmsUtils.VAPISS)
                return VideoPluginType.ISS;
            else if (pluginGuid == VmsUtils.VAPFlirLatitude)
                return VideoPluginType.FlirLatitude;
            else if (pluginGuid == VmsUtils.VAPHanwha)
                return VideoPluginType.Hanwha;
            else if (pluginGuid == VmsUtils.VAPUltraIP)
                return VideoPluginType.UltraIP;
            else
                return VideoPluginType.None;
        }
        /// <summary>
        /// Returns the Domain attribute of the first Network element anywhere in the document, e.g.
        /// &lt;Root&gt;&lt;Network Domain="corp"/&gt;&lt;/Root&gt; gives "corp"; any failure yields
        /// an empty string.
        /// </summary>
        public static string GetVMSDomain(string xml)
        {
            string vmsdomain = string.Empty;
            try
            {
                // Empty input skips parsing and falls through to the final empty return; null is
                // not equal to string.Empty, so it reaches Parse, which throws, and the catch
                // returns empty.
                if (xml != string.Empty)
                {
                    XDocument doc = XDocument.Parse(xml);
                    IEnumerable<XElement> elements = doc.Descendants("Network");
                    // With no Network element the domain stays empty and is returned as is.
                    if (elements != null && elements.Count() > 0)
                    {
                        // A Network element without a Domain attribute makes Attribute return
                        // null, and the resulting NullReferenceException is caught, giving an
                        // empty result.
                        vmsdomain = elements.ElementAt(0).Attribute("Domain").Value;
                    }

                    return vmsdomain;
                }
            }
            catch
            {
                // Malformed XML lands here too, so callers never see a parse error, only an empty
                // domain.
                return vmsdomain;
            }
            return vmsdomain;
        }

    #endregion
    }
}
