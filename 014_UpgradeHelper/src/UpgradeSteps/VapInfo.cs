/*
 * VapInfo holds plugin data fixed at construction and flags five specific plugin GUIDs. VmsCamera
 * is a mutable record compared by value across all four fields.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using MiraTia.Data.Contracts.Common_Data;
using System.Data.SqlClient;
using CommonInstallUtils;

namespace UpgradeHelper.UpgradeSteps
{
    public class VapInfo
    {
        /// <summary>
        /// The parameter dictionary is stored as given, so later changes by the caller show through
        /// Parameters.
        /// </summary>
        public VapInfo(int id, string host, int port, Guid pluginGuid, Dictionary<string, string> parameters, bool vmsPaswordEncrypted)
        {
            Id = id;
            Host = host;
            Port = port;
            PluginGuid = pluginGuid;
            Parameters = parameters;
            VmsPaswordEncrypted = vmsPaswordEncrypted;
        }

        public int Id { get; private set; }
        public Dictionary<string, string> Parameters { get; private set; }
        public string Host { get; private set; }
        public int Port { get; private set; }
        public Guid PluginGuid { get; private set; }
        public bool VmsPaswordEncrypted { get; private set; }
        /// <summary>
        /// Recomputed on each read by comparing PluginGuid with five GUIDs on VapVmsUpdateHelper.
        /// </summary>
        public bool Depricated { get { return (PluginGuid == VapVmsUpdateHelper.VAPSonyPTZ || PluginGuid == VapVmsUpdateHelper.VAPCisco || PluginGuid == VapVmsUpdateHelper.VAPDVTel || PluginGuid == VapVmsUpdateHelper.VAPValnebex || PluginGuid == VapVmsUpdateHelper.VAPFilePlugin); } }

    }

    /// <summary>
    /// Equal cameras collapse in hash sets and dictionary keys. Because every property is settable,
    /// changing one after storing the camera leaves it under its old hash.
    /// </summary>
    public class VmsCamera
    {
        public int SensorId { get; set; }
        public int AgentId { get; set; }
        public int SensorType { get; set; }
        public string SourceStreamInfo { get; set; }

        public override int GetHashCode()
        {
            // XOR of the fields keeps equal cameras hashing alike; a null SourceStreamInfo
            // contributes zero, matching how Equals accepts it.
            return SensorId ^ AgentId ^ SensorType ^ (SourceStreamInfo == null ? 0 : SourceStreamInfo.GetHashCode());
        }

        /// <summary>
        /// String == compares text, so two null SourceStreamInfo values count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            VmsCamera compareMe = obj as VmsCamera;
            if (compareMe == null)
            {
                return false;
            }
            return compareMe.SourceStreamInfo == SourceStreamInfo && compareMe.SensorType == SensorType && compareMe.SensorId == SensorId && compareMe.AgentId == AgentId;
        }
    }
}
