using System.Windows;
using System.Windows.Media;

namespace WPFUtils.Licensing
{
    /// <summary>
    /// A message with up to three alternatives to choose one from. ShowDialog is true on OK;
    /// Option then holds the chosen alternative, 1 to 3. An empty option text hides that option.
    /// </summary>
    public partial class UserMessageOptionsClassic : Window
    {
        public int Option { get; private set; }

        public UserMessageOptionsClassic(string caption, string message, string selectionTitle, string option1, string option2, string option3, string note, ImageSource icon)
        {
            InitializeComponent();
            Title = caption;
            tb_Message.Text = message;
            gb_Selection.Header = selectionTitle;
            rb_Option1.Content = option1;
            rb_Option2.Content = option2;
            rb_Option3.Content = option3;
            rb_Option2.Visibility = string.IsNullOrEmpty(option2) ? Visibility.Collapsed : Visibility.Visible;
            rb_Option3.Visibility = string.IsNullOrEmpty(option3) ? Visibility.Collapsed : Visibility.Visible;
            tb_Note.Text = note;
            img_Icon.Source = icon;
            if (icon != null) Icon = icon;
        }

        private void bt_OK_Click(object sender, RoutedEventArgs e)
        {
            Option = rb_Option1.IsChecked == true ? 1 : rb_Option2.IsChecked == true ? 2 : 3;
            DialogResult = true;
        }
    }
}
