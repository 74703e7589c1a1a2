/*
 * Mutable settings for one VMS: connection, credentials, identity, mode and the cameras tied to
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using MiraTia.Data.Contracts.Common_Data;
using CommonInstallUtils;

namespace UpgradeHelper.UpgradeSteps
{
    public class VmsInfo
    {
        public bool WindowsAuthentication { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public Guid VmsGuid { get; set; }
        public string Configuration { get; set; }
        public int WorkMode { get; set; }
        public string VmsName { get; set; }
        public string Edition { get; set; }
        public int Id { get; set; }
        public bool VmsInMappingTable { get; set; }
        public List<VmsCamera> VmsCameras { get { return _vmsCameras; } }

        /// <summary>
        /// Created with the object and exposed without a setter, so VmsCameras is never null.
        /// Callers add cameras to this same list.
        /// </summary>
        List<VmsCamera> _vmsCameras = new List<VmsCamera>();
    }
}
