using System.Windows;
using System.Windows.Controls;
using MiraTia.Login.ViewModels;

namespace MiraTia.Login.Views
{
    /// <summary>
    /// Interaction logic for LoginControlView.xaml
    /// </summary>
    public partial class LoginControlView : System.Windows.Controls.UserControl
    {
        public LoginControlView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so the typed password is handed to the view model here.
        /// </summary>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as LoginControlViewModel;
            if (viewModel != null)
            {
                viewModel.Password = ((PasswordBox) sender).Password;
            }
        }
    }
}
