/*
 * Runs the login form's screen. It checks the entered user name, server address, port and password
 * for the chosen authentication type and raises TryLogin with the collected values. The login
 * outcome comes back through LoginDone, which closes the screen on success. On failure it shows a
 * message and counts the attempt; the third counted failure shows a final message and closes the
 * screen. The accept button is disabled for each attempt and re-enabled on every path except
 * success, and warnings are shown as modal dialogs through DisplayUserMessage.
 */
using System;
using System.Dynamic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using MiraTia.Login.Properties;
using MiraTia.Login.Views;
using MiraTia.Utils;

namespace MiraTia.Login.ViewModels
{
	public class LoginControlViewModel : Screen
	{
		/// <summary>
		/// Raised at the end of a valid AcceptCommand; the handler is expected to report back by
		/// calling LoginDone.
		/// </summary>
		public event LoginEventHandler TryLogin;

		public BitmapImage CompanyLogin { get; set; }

		/// <summary>
		/// Counts failed attempts: a user name with a domain under Basic, an unresolved domain
		/// under Windows, and each failed LoginDone. Missing-data warnings are not counted. Once it
		/// equals 3, AcceptCommand blocks immediately.
		/// </summary>
		private int FalseLoginCounter_;

		private string _userName = String.Empty;
		private string _password = String.Empty;
		private string _serverAddress;
		private string _serverPort;
		private bool _succedded;
		private int _selectedAuthenticationTypeIndex;
		private bool _isCurrentUser;
		private Cursor _localCursor;
		private bool _acceptButtonEnabled = true;

		public LoginControlViewModel(string serverAddress, string serverPort, LoginWindowManager.LoginAuthenticationType authenticationType, ApplicationType applicationType)
		{
			// Must be set before LoadCompanyLogin below, which reads it.
			LoginApplicationType = applicationType;

			// Goes through the property setter, so IntegratedWindows also sets IsCurrentUser and
			// pre-fills UserName.
			SelectedAuthenticationTypeIndex = (int) authenticationType;

			ServerAddress = serverAddress;
			ServerPort = serverPort;

			CompanyLogin = ResourcesUtils.LoadCompanyLogin(LoginApplicationType);

			DisplayName = (applicationType == ApplicationType.MiraTia) ? Resources.Res_MiraTiaLogin : Resources.Res_GarsaRenLogin;
		}

		public ApplicationType LoginApplicationType { get; set; }

		public string UserName
		{
			get { return _userName; }
			set
			{
				_userName = value;
				NotifyOfPropertyChange(() => UserName);
			}
		}

		public string Password
		{
			get { return _password; }
			set
			{
				_password = value;
				NotifyOfPropertyChange(() => Password);
			}
		}

		public string ServerAddress
		{
			get { return _serverAddress; }
			set
			{
				_serverAddress = value;
				NotifyOfPropertyChange(() => ServerAddress);
			}
		}

		public string ServerPort
		{
			get { return _serverPort; }
			set
			{
				_serverPort = value;
				NotifyOfPropertyChange(() => ServerPort);
			}
		}

		public bool Succedded
		{
			get { return _succedded; }
			set
			{
				_succedded = value;
				NotifyOfPropertyChange(() => Succedded);
			}
		}

		public int SelectedAuthenticationTypeIndex
		{
			get { return _selectedAuthenticationTypeIndex; }
			set
			{
				_selectedAuthenticationTypeIndex = value;

				// Selecting IntegratedWindows fills UserName with the current user via
				// IsCurrentUser; other types leave the typed name as it is.
				IsCurrentUser = _selectedAuthenticationTypeIndex == (int) LoginWindowManager.LoginAuthenticationType.IntegratedWindows;

				NotifyOfPropertyChange(() => SelectedAuthenticationTypeIndex);
			}
		}

		public bool IsCurrentUser
		{
			get { return _isCurrentUser; }
			set
			{
				_isCurrentUser = value;

				if (_isCurrentUser)
				{
					UserName = ActiveDirectoryManager.GetCurrentUser();
				}

				NotifyOfPropertyChange(() => IsCurrentUser);
			}
		}

		public Cursor LocalCursor
		{
			get { return _localCursor; }
			set
			{
				_localCursor = value;
				NotifyOfPropertyChange(() => LocalCursor);
			}
		}

		public bool AcceptButtonEnabled
		{
			get { return _acceptButtonEnabled; }
			set
			{
				_acceptButtonEnabled = value;
				NotifyOfPropertyChange(() => AcceptButtonEnabled);
			}
		}

		public void AcceptCommand()
		{
			// Stays disabled only while a login is in flight; every early return below re-enables
			// it, and so does a failed LoginDone.
			AcceptButtonEnabled = false;

			if (FalseLoginCounter_ == 3)
			{
				BlockUserAccessToTheApplication();

				AcceptButtonEnabled = true;

				return;
			}

			if (UserName.Length == 0 || ServerAddress.Length == 0 || ServerPort.Length == 0)
			{
				DisplayUserMessage(UserImageType.ImageWarning, Resources.Res_MissingData, Resources.Res_Warning);

				AcceptButtonEnabled = true;
				return;
			}

			var indexOfDomain = UserName.IndexOf('\\');
			if (SelectedAuthenticationTypeIndex == (int) LoginWindowManager.LoginAuthenticationType.Basic && indexOfDomain > -1)
			{
				DisplayUserMessage(UserImageType.ImageWarning, Resources.Res_Warn_BasicCantHaveDomain, Resources.Res_Warning);

				FalseLoginCounter_++;
				if (FalseLoginCounter_ == 3)
				{
					BlockUserAccessToTheApplication();
				}

				AcceptButtonEnabled = true;

				return;
			}

			if (SelectedAuthenticationTypeIndex == (int) LoginWindowManager.LoginAuthenticationType.Windows && indexOfDomain == -1)
			{
				try
				{
					UserName = ActiveDirectoryManager.GetDomainShort() + "\\" + UserName;
				}
				catch
				{
					DisplayUserMessage(UserImageType.ImageWarning, Resources.Res_Warn_DomainMissing, Resources.Res_Warning);

					FalseLoginCounter_++;
					if (FalseLoginCounter_ == 3)
					{
						BlockUserAccessToTheApplication();
					}

					AcceptButtonEnabled = true;

					return;
				}
			}

			var isCurrentUser = (SelectedAuthenticationTypeIndex == (int) LoginWindowManager.LoginAuthenticationType.IntegratedWindows);
			// Only IntegratedWindows may go without a password.
			if (Password.Length == 0 && isCurrentUser == false)
			{
				DisplayUserMessage(UserImageType.ImageWarning, Resources.Res_MissingData, Resources.Res_Warning);

				AcceptButtonEnabled = true;
				return;
			}

			// Reset to the arrow only by a failed LoginDone.
			LocalCursor = Cursors.Wait;

			if (TryLogin != null)
			{
				TryLogin(this, new LoginEventdArgs(ServerAddress, ServerPort, UserName, Password, (LoginWindowManager.LoginAuthenticationType) SelectedAuthenticationTypeIndex));
			}
		}

		public void LoginDone(bool failed)
		{
			LoginDone(failed, null);
		}

		/// <summary>
		/// A null reason, or any reason other than AuthenticationFailed, produces the no-connection
		/// message naming the server address and port.
		/// </summary>
		public void LoginDone(bool failed, ConnectionFaildReason? reason)
		{
			if (failed)
			{
				LocalCursor = Cursors.Arrow;

				// The message is marshalled to the UI thread, so LoginDone can be called from a
				// background callback; counting and re-enabling continue without waiting for the
				// dialog.
				Execute.OnUIThread(() =>
				{
					if (reason.HasValue && reason.Value == ConnectionFaildReason.AuthenticationFailed)
					{
						DisplayUserMessage(UserImageType.ImageWarning, Resources.Res_AuthenticationFailed, Resources.Res_Warning);

						return;
					}

					DisplayUserMessage(UserImageType.ImageWarning, String.Format(Resources.Res_NoConnection, ServerAddress, ServerPort), Resources.Res_Warning);
				});

				FalseLoginCounter_++;
				// For example, after two earlier failures this third one blocks; a later Accept
				// then blocks again at once because the counter stays at 3.
				if (FalseLoginCounter_ == 3)
				{
					BlockUserAccessToTheApplication();
				}

				AcceptButtonEnabled = true;

				return;
			}

			Succedded = true;

			TryClose();
		}

		/// <summary>
		/// Shows the three-failures message on the UI thread and then closes this screen.
		/// </summary>
		private void BlockUserAccessToTheApplication()
		{
			Execute.OnUIThread(() => DisplayUserMessage(UserImageType.ImageWarning, Resources.Res_Error_ThreeLoginFailures, Resources.Res_Warning));

			TryClose();
		}

		/// <summary>
		/// Shows a modal dialog with a fixed single border, no resizing and the app icon. It
		/// returns the button the user chose, or Cancel if the dialog was closed without a button.
		/// </summary>
		public MessageBoxResult DisplayUserMessage(UserImageType imageType, string message, string capture)
		{
			dynamic settings = new ExpandoObject();
			settings.WindowStyle = WindowStyle.SingleBorderWindow;
			settings.ResizeMode = ResizeMode.NoResize;
			settings.Icon = ResourcesUtils.AppIcon;

			var windowManager = new WindowManager();

			var viewModel = new UserMessageBoxViewModel(imageType, capture, message);

			windowManager.ShowDialog(viewModel, null, settings);

			return viewModel.Result;
		}

		public void ControlLoaded(RoutedEventArgs e)
		{
			//To fix the focous issues
			var control = e.Source as LoginControlView;
			if (control != null)
			{
				var username = (UIElement) control.FindName("UserName");
				if (username != null)
				{
					var window = Window.GetWindow(control);
					if (window != null)
					{
						window.Activate();
					}

					username.Focus();
				}
			}
		}
	}
}
