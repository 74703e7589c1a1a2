/*
 * Defines issue severities and a migration issue whose four text properties are tagged as ordered
 * CSV columns. Severity holds the enum name as text, and Migration starts as "No".
 */
using System;

namespace UpgradeHelper.MigrationReadiness
{
    public enum SeverityType
    {
        Major,
        Moderate,
        Disclaimer
    }
    
    public class PotentialMigrationIssue : IPotentialMigrationIssue
    {
        public PotentialMigrationIssue(string issue, SeverityType severity)
        {
            Issue = issue;
            Severity = severity.ToString();
            Migration = "No";
        }

        [CSVField("Issue", 1)]
        public string Issue { get; set; }
        [CSVField("Severity", 2)]
        public string Severity { get; set; }
        [CSVField("Migration Issue", 3)]
        public string Migration { get; set; }
        [CSVField("Description", 4)]
        public string Description { get; set; }
        /// <summary>
        /// Carries no CSVField tag, unlike the four properties above.
        /// </summary>
        public UInt32 IssuesCount { get; set; }
    }
}
