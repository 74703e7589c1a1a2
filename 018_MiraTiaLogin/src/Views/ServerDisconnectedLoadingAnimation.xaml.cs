/*
 * Code-behind for a UserControl that has no logic of its own; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MiraTia.Login.Views
{
	/// <summary>
	/// Interaction logic for ServerDisconnectedLoadingAnimation.xaml
	/// </summary>
	public partial class ServerDisconnectedLoadingAnimation : UserControl
	{
        public ServerDisconnectedLoadingAnimation()
		{
			this.InitializeComponent();
		}

		
	}
}
