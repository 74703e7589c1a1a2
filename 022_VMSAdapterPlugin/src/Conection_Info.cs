/*
 * Holds what belongs to one VMS connection: the connection info object, its XML text, the plugin's
 * Guid and name, and the cameras listed on it.
 */
#region

using System.Collections.Generic;
using BaseVideoPlugin;
using System;

#endregion

namespace VMSAdapterPlugin
{
    internal class Conection_Info
    {
        public Conection_Info(VMSConnectionInfo connectionInfo, string connectionXml, Guid vmsluginGuid,
                              string pluginName)
        {
            VMSConnectionInfo = connectionInfo;
            ConnectionXml = connectionXml;
            // The camera list starts empty rather than null, so cameras can be added right after
            // construction.
            CameraList = new List<VMSCameraInfo>();
            VMSPluginGuid = vmsluginGuid;
            PluginName = pluginName;
        }

        public VMSConnectionInfo VMSConnectionInfo { get; set; }
        public String ConnectionXml { get; set; }
        public Guid VMSPluginGuid { get; set; }
        /// <summary>
        /// The setter lets a caller swap in a whole new list.
        /// </summary>
        public List<VMSCameraInfo> CameraList { get; set; }

        public string PluginName { get; set; }
    }
}
