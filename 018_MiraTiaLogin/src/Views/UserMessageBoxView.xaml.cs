/*
 * Code-behind window for the message box view that loads its XAML.
 */
using System.Windows;

namespace MiraTia.Login.Views
{
	public partial class UserMessageBoxView : Window
	{
		public UserMessageBoxView()
		{
			InitializeComponent();
		}
	}
}
