using System.Windows;

namespace RalleBex.SearchControl
{
    #region RetrieveThumbnailsHandler

    /// <summary>
    /// Represents the method that will handle the retrieve thumbnails event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void RetrieveThumbnailsHandler(object sender, RoutedEventArgs e);

    #endregion RetrieveThumbnailsHandler
}
