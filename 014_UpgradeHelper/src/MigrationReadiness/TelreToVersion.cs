/*
 * Version categories returned by the classifiers, from Next down to BeforeChoppy, then Unknown.
 */
namespace UpgradeHelper.MigrationReadiness
{
    public enum TelreToVersion
    {
        Next,
        Current,
        Iron,
        Himalaya,
        Gulliver,
        Falcon,
        Eagle,
        Dragon,
        Choppy,
        BeforeChoppy,
        Unknown
    }
}
