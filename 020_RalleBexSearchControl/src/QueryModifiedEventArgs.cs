namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   QueryModifiedEventArgs
    // Date:   26 Apr 2011
    //*************************************************************************************************

    #region QueryModifiedEventHandler

    /// <summary>
    /// Represents a the method that will handle the QueryModified event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void QueryModifiedEventHandler(object sender, QueryModifiedEventArgs args);

    #endregion QueryModifiedEventHandler

}
