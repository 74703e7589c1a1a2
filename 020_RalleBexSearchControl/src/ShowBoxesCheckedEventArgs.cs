using System.Windows;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   ShowBoxesCheckedEventArgs
    // Date:   03 Apr 2011
    //*************************************************************************************************

    #region ShowBoxesCheckedEventHandler

    /// <summary>
    /// Represents a the method that will handle the ShowBoxes checked event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void ShowBoxesCheckedHandler(object sender, RoutedEventArgs e);

    #endregion ShowBoxesCheckedEventHandler

}
