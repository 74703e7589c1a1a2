namespace MiraTia.Login
{
	/// <summary>
	/// Owner of the login window. Only its sign-in modes are used by the login view model.
	/// </summary>
	public class LoginWindowManager
	{
		/// <summary>
		/// Sign-in modes, in the order of the login window's selector index: 0 basic, 1 NTLM
		/// (domain\user), 2 the current Windows account.
		/// </summary>
		public enum LoginAuthenticationType
		{
			Basic,
			Windows,
			IntegratedWindows
		}
	}
}
