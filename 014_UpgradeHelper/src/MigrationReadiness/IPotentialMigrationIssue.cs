/*
 * Contract for an issue: a settable Issue name and Description text.
 */
namespace UpgradeHelper.MigrationReadiness
{
    public interface IPotentialMigrationIssue
    {
        string Issue { get; set; }
        string Description { get; set; }
    }
}
