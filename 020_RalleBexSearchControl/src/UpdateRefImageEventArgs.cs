using WSManager.ViGateway;
using System.Windows;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   UpdateRefImageEventArgs.cs
    // Date:   30/10/2011
    //*************************************************************************************************
    #region UpdateRefImageEventArgs

    /// <summary>
    /// Represents event handler for update reference image
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void UpdateRefImageEventHandler(object sender, UpdateRefImageAgrs e);

    #endregion UpdateRefImageEventArgs
}
