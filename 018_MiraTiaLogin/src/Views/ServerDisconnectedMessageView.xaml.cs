/*
 * Code-behind for a server-disconnected message control whose button label depends on the
 * application type and which reports clicks through an event rather than acting on them itself.
 * The constructor loads the XAML and defaults the label to the MiraTia text. Callers may then
 * switch the label and show or hide the button. A click raises RequestShutdownEvent only when a
 * handler is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MiraTia.Utils;
using Brushes = System.Windows.Media.Brushes;
using System.Windows.Media.Animation;
using MiraTia.Login.Properties;

namespace MiraTia.Login.Views
{
	/// <summary>
	/// Interaction logic for ServerDisconnectedMessageView.xaml
	/// </summary>
	public partial class ServerDisconnectedMessageView : UserControl
	{
        /// <summary>
        /// Subscribers decide what shutdown means; with none attached, a click does nothing.
        /// </summary>
        public event EventHandler RequestShutdownEvent;

        public ServerDisconnectedMessageView()
		{
		    InitializeComponent();
            this.SetApplicationType(ApplicationType.MiraTia);
        }

        public void SetApplicationType(ApplicationType applicationType)
        {
            // Every value other than MiraTia gets the search-tool label.
            if (applicationType == ApplicationType.MiraTia)
            {
                this.ShutdownCommand.Content = MiraTia.Login.Properties.Resources.Res_ShutdownMiraTia;
            }
            else
            {
                this.ShutdownCommand.Content = MiraTia.Login.Properties.Resources.Res_ShutdownGarsaRen;
            }
        }

        public void SetEnableShutdownCommand(bool visible)
        {
            if (visible)
            {
                this.ShutdownCommand.Visibility = Visibility.Visible;
            }
            else
            {
                // Collapsed rather than Hidden, so the button also gives up its layout space.
                this.ShutdownCommand.Visibility = Visibility.Collapsed;
            }
        }

	    public void ShutdownCommand_OnClick(object sender, RoutedEventArgs e)
	    {
	        if (this.RequestShutdownEvent != null)
	        {
                //Raise the request shutdown command
	            this.RequestShutdownEvent(this, new EventArgs());
	        }
	    }
    }
}
