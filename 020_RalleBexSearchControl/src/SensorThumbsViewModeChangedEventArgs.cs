namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   SensorThumbsViewModeChangedEventArgs
    // Date:   03 Apr 2011
    //*************************************************************************************************

    #region SensorThumbsViewModeChangedHandler

    /// <summary>
    /// Represents a the method that will handle the SourceThumbsVesMode changed event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void SensorThumbsViewModeChangedHandler(object sender, SensorThumbsViewModeEventArgs args);

    #endregion SensorThumbsViewModeChangedHandler

}
