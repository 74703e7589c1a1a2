namespace RalleBex.SearchControl
{
    #region QuerySavedHandler

    /// <summary>
    /// Represents the method that will handle the query saved event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void QuerySavedHandler(object sender, QuerySavedEventArgs args);

    #endregion QuerySavedHandler
}
