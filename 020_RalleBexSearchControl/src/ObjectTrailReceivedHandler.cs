namespace RalleBex.SearchControl
{
    #region ObjectTrailReceivedHandler

    /// <summary>
    /// Represents the method that will handle the ObjectTrailReceived event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void ObjectTrailReceivedHandler(object sender, ObjectTrailReceivedEventArgs args);

    #endregion ObjectTrailReceivedHandler
}
