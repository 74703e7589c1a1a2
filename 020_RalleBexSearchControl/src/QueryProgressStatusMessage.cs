using System.Windows;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   QueryProgressStatusMessage
    // Date:   26 Apr 2011
    //*************************************************************************************************

    #region QueryProgressStatusMessage

    //-------------------------------------------------------------------------------------------------
    // Description: Query progress event handler delegate
    //-------------------------------------------------------------------------------------------------
    public delegate void QueryProgressStatusMessage(object sender, QueryExecutionStatusEventArgs args);

    #endregion QueryProgressStatusMessage
}
