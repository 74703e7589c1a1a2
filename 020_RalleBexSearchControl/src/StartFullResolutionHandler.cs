using System.Windows;

namespace RalleBex.SearchControl
{
    #region StartFullResolutionHandler

    /// <summary>
    /// Represents the method that will handle the start full resolution event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void StartFullResolutionHandler(object sender, RoutedEventArgs e);

    #endregion StartFullResolutionHandler
}
