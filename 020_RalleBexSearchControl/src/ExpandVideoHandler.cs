using System.Windows;

namespace RalleBex.SearchControl
{
    #region ExpandVideoHandler

    /// <summary>
    /// Represents the method that will handle the expand video event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void ExpandVideoHandler(object sender, RoutedEventArgs e);

    #endregion ExpandVideoHandler
}
