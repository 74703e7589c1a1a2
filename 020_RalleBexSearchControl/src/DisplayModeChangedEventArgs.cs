namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   DisplayModeChangedEventArgs
    // Date:   03 Apr 2011
    //*************************************************************************************************

    #region DisplayModeChangedEventHandler

    /// <summary>
    /// Represents the method that will handle the DisplayModeChanged event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void DisplayModeChangedEventHandler(object sender, DisplayModeChangedEventsArgs args);

    #endregion DisplayModeChangedEventHandler

}
