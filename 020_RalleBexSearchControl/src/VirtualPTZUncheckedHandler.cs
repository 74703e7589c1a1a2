/*
 * Declares a handler signature that receives a sender and WPF routed event data.
 */
using System.Windows;

namespace RalleBex.SearchControl
{
    public delegate void VirtualPTZUncheckedHandler(object sender, RoutedEventArgs e);
}
