using System.Windows;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   SortResultsCheckedEventArgs
    // Date:   2011-09-15
    //*************************************************************************************************

    #region SortResultsCheckedEventHandler

    /// <summary>
    /// Represents a the method that will handle the SortResults checked event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void SortResultsCheckedHandler(object sender, RoutedEventArgs e);

    #endregion SortResultsCheckedEventHandler

}
