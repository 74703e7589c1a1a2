/*
 * Pairs a VmsInfo with a new integer id. Vms starts null and NewId starts at zero.
 */
using System.IO.Compression;
using MiraTia.Data.Contracts.Common_Data;
using CommonInstallUtils;

namespace UpgradeHelper.UpgradeSteps
{
    public class VmsInfoWithNewId
    {
        public VmsInfo Vms { get; set; }
        public int NewId { get; set; }
    }
}
