// Example: does the VMS client host's part for the search plug-in (001). It creates the plug-in
// definition, gets the view item's user control through the view-item plug-in and its manager,
// shows it in a form, calls Init() when the form is shown and Close() when it closes.
using System;
using System.Linq;
using System.Windows.Forms;
using LantaDor.Client;
using VideoOS.Platform.Client;

static class Program
{
    [STAThread]
    static void Main()
    {
        var definition = new LantaDorDefinition();
        ViewItemPlugin viewItemPlugin = definition.ViewItemPlugins.First();
        ViewItemManager viewItemManager = viewItemPlugin.GenerateViewItemManager();
        ViewItemUserControl userControl = viewItemManager.GenerateViewItemUserControl();

        var form = new Form { Text = definition.Name, Width = 900, Height = 560 };
        userControl.Dock = DockStyle.Fill;
        form.Controls.Add(userControl);
        form.Shown += (sender, e) => userControl.Init();
        form.FormClosed += (sender, e) => userControl.Close();
        Application.Run(form);
    }
}
