using System;
using System.Globalization;

namespace UpgradeHelper.MigrationReadiness
{
    /// <summary>
    /// A timestamped issue entry; Error is left for callers to fill.
    /// </summary>
    public class MigrationIssueInfo : IPotentialMigrationIssue
    {
        public string Issue { get; set; }
        public string Description { get; set; }
        public string Error { get; set; }
        public string Time { get; set; }

        public MigrationIssueInfo(string issue, string description)
        {
            Issue = issue;
            Description = description;
            // Local time with a 24-hour clock, in invariant culture so the
            // format does not depend on the machine.
            Time = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
