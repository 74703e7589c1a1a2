namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   OnSensorSelectionChangedEventHandler
    // Date:   15 Jun 2011
    //*************************************************************************************************

    #region SensorSelectionChangedEventHandler

    /// <summary>
    /// Represents a the method that will handle the SesorSelectionChanged event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void SensorSelectionChangedEventHandler(object sender, OnSensorSelectionChangedEventArgs args);

    #endregion SensorSelectionChangedEventHandler

}
