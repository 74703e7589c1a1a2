using System.Windows;

namespace RalleBex.SearchControl
{
    #region ShrinkVideoHandler

    /// <summary>
    /// Represents the method that will handle the shrink video event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void ShrinkVideoHandler(object sender, RoutedEventArgs e);

    #endregion ShrinkVideoHandler
}
