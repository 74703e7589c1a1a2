namespace RalleBex.SearchControl
{
    #region ResultsDisplayModeChangedEventHandler

    /// <summary>
    /// Represents the method that will handle the results display mode changed event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void ResultsDisplayModeChangedEventHandler(object sender, ResultsDisplayModeChangedEventsArgs args);

    #endregion ResultsDisplayModeChangedEventHandler
}
