using WSManager.ViGateway;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   QueryResultsReadyEventArgs
    // Date:   26 Apr 2011
    //*************************************************************************************************

    #region QueryResultsReadyEventHandler

    /// <summary>
    /// Represents the method that will handle the QueryResultsReady event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public delegate void QueryResultsReadyEventHandler(object sender,
    QueryResultsEventArgs args);

    #endregion QueryResultsReadyEventHandler

}
