namespace RalleBex.SearchControl
{
    #region InvokeVideoSummaryEventHandler

    /// <summary>
    /// Represents the method that will handle the invoke video summary event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void InvokeVideoSummaryEventHandler(object sender, InvokeVideoSummaryEventsArgs args);

    #endregion InvokeVideoSummaryEventHandler
}
