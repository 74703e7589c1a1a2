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
        NoResponse,
        // The host's spellings for the same states.
        QueryResultsDone = Completed,
        QueryDone = CompletedMaxEvents,
        QueryStopped = Stopped,
        QueryTerminate = NoResponse
    }

    #endregion QueryResultsState
}
