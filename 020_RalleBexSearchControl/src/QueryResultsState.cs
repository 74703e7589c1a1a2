namespace RalleBex.SearchControl
{
    #region QueryResultsState

    //-------------------------------------------------------------------------------------------------
    // Description: query results state options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum QueryResultsState
    {
        /// <summary>
        /// The values are compared as ints with the gateway state, so the order must stay as it is.
        /// </summary>
        InProgress,
        Completed,
        CompletedMaxEvents,
        Stopped,
        NoResponse
    }

    #endregion QueryResultsState
}
