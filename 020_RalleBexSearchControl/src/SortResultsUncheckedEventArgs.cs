using System.Windows;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   SortResultsUncheckedEventArgs
    // Date:   2011-09-15
    //*************************************************************************************************

    #region SortResultsUncheckedEventHandler

    /// <summary>
    /// Represents a the method that will handle the SortResults unchecked event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void SortResultsUncheckedHandler(object sender, RoutedEventArgs e);

    #endregion SortResultsUncheckedEventHandler

}
