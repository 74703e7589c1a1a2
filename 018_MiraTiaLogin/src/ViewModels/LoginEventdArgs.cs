/*
 * Carries the form's server address, port, user name, password and authentication type to TryLogin
 * handlers, in the form they had after validation.
 */
using System;

namespace MiraTia.Login.ViewModels
{
	public class LoginEventdArgs : EventArgs
	{
		public string ServerAddress { get; set; }
		public string ServerPort { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		/// <summary>
		/// Holds whichever authentication type was selected, not only Windows.
		/// </summary>
		public LoginWindowManager.LoginAuthenticationType WindowsAuthentication { get; set; }

		public LoginEventdArgs(string serverAddress, string serverPort, string userName, string password, LoginWindowManager.LoginAuthenticationType windowsAuthentication)
		{
			ServerAddress = serverAddress;
			ServerPort = serverPort;
			UserName = userName;
			Password = password;
			WindowsAuthentication = windowsAuthentication;
		}
	}
}
