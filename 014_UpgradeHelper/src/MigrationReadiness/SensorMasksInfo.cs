/*
 * Plain holder for two unsigned mask counts, ignore and shutdown, both zero by default.
 */
using System;
using System.IO.Compression;
using MiraTia.Data.Contracts.Common_Data;
using CommonInstallUtils;

namespace UpgradeHelper.MigrationReadiness
{
    public class SensorMasksInfo
    {
        public UInt32 IgnoreMasksCount { get; set; }
        public UInt32 ShutdownMasksCount { get; set; }
    }
}
