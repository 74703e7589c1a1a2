using System.Windows;
using System.Windows.Controls;
using MiraTia.Login.Interfaces;
using MiraTia.Utils.Controls;

namespace MiraTia.Login.Views
{
    /// <summary>
    /// Interaction logic for LoginControlView.xaml
    /// </summary>
    public partial class LoginControlView : System.Windows.Controls.UserControl
    {
    }
}
