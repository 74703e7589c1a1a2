using System.Windows;

namespace WPFUtils
{
    /// <summary>
    /// Shows that a connection is being made; the caller closes it once connected.
    /// </summary>
    public partial class ConnectionProgressWindow : Window
    {
        public ConnectionProgressWindow()
        {
            InitializeComponent();
        }
    }
}
