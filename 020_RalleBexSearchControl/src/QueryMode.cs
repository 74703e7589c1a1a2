/*
 * Chooses how WSQueryManager fetches results: MetadataQuery polls on a timer, StatisticsQuery
 * waits on a worker thread; MetadataQuery is the default.
 */
namespace RalleBex.SearchControl
{
    #region QueryMode

    //-------------------------------------------------------------------------------------------------
    // Description: query mode options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum QueryMode
    {
        MetadataQuery,
        StatisticsQuery
    }

    #endregion QueryMode
}
