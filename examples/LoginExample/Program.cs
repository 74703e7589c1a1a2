// Example: does the caller's part for the login dialog of 018. It shows LoginControlView with its view
// model, logs in through 010's LoginManager when the view model raises TryLogin and answers with
// LoginDone. Arguments: gateway address and port (default 127.0.0.1 8080).
using System;
using System.Windows;
using Caliburn.Micro;
using LoginControl;
using MiraTia.Login;
using MiraTia.Login.ViewModels;
using MiraTia.Utils;
using WPFUtils;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        string host = args.Length > 0 ? args[0] : "127.0.0.1";
        string port = args.Length > 1 ? args[1] : "8080";
        new Application();

        var loginManager = new LoginManager(host, null, port, AppType.APP_GARSAREN);
        var viewModel = new LoginControlViewModel(host, port, LoginWindowManager.LoginAuthenticationType.Basic, ApplicationType.GarsaRen);
        viewModel.TryLogin += (sender, e) =>
        {
            bool authenticationFailed;
            bool currentUser = e.WindowsAuthentication == LoginWindowManager.LoginAuthenticationType.IntegratedWindows;
            var wrapper = loginManager.GetWSWrapper(e.ServerAddress, null, e.ServerPort, null, e.UserName, e.Password, currentUser, true, out authenticationFailed);
            viewModel.LoginDone(wrapper == null, authenticationFailed ? ConnectionFaildReason.AuthenticationFailed : ConnectionFaildReason.ServiceUnreachable);
        };

        new WindowManager().ShowDialog(viewModel);
    }
}
