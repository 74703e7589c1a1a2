using System.Windows;

namespace RalleBex.SearchControl
{
    #region VirtalPTZCheckedHandler

    /// <summary>
    /// Represents a the method that will handle the VirtualPTZ checked event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void VirtualPTZCheckedHandler(object sender, RoutedEventArgs e);

    #endregion VirtalPTZCheckedHandler
}
