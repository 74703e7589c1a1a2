using System.Windows;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   ShowBoxesUncheckedEventArgs
    // Date:   03 Apr 2011
    //*************************************************************************************************

    #region ShowBoxesUncheckedEventHandler

    /// <summary>
    /// Represents a the method that will handle the ShowBoxes unchecked event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void ShowBoxesUncheckedHandler(object sender, RoutedEventArgs e);

    #endregion ShowBoxesUncheckedEventHandler

}
