// Stand-in for the client core library's dialog base window (PelnoNix.Client.Core.Controls.DialogWindow
// in Controls.client.core), which is not to be had: a plain WPF window.
using System.Windows;

namespace PelnoNix.Client.Core.Controls
{
    public class DialogWindow : Window
    {
    }
}
