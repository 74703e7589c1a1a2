namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   SearchSimilarObjectsEventArgs
    // Date:   03 Apr 2011
    //*************************************************************************************************

    #region SearchSimilarObjectsHandler

    /// <summary>
    /// Represents the method that will handle the search similar objects event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void SearchSimilarObjectsHandler(object sender, SearchSimilarObjectsEventArgs args);

    #endregion SearchSimilarObjectsHandler

}
