using System.Security.Cryptography.X509Certificates;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
	#region Server connected delegate
	/// <summary>
	/// Must keep the same parameters as IConnectionStatesEvents.ConnectionStateChanged for COM
	/// clients to receive the event.
	/// </summary>
	public delegate void ConnectionStateChangedEventHandler(object sender, ConnectionStateChangedEventArgs e);
	#endregion
	#region enums
	/// <summary>
	/// Describes the way authentication will be done when connecting
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum AuthenticationType
	{
		/// <summary>
		/// Basic authentication with the given username and password
		/// </summary>
		Basic,
		/// <summary>
		/// Windows authentication.
		/// The username must consist of 'server name' + '\' + 'username'.
		/// </summary>
		Windows,
		/// <summary>
		/// Windows authentication with the current user.
		/// </summary>
		WindowsDefault,
	}

	/// <summary>
	/// ConnectStates that server and system can ge into
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum ConnectStates
	{
		/// <summary>
		/// Connected to server
		/// </summary>
		Connected = 0, 
		/// <summary>
		/// Not connected to server
		/// </summary>
		NotConnected = 1,
		/// <summary>
		/// Trying to logon to server
		/// intermediate step while connecting
		/// </summary>
		TryingToLogOn = 3,
		/// <summary>
		/// Failed to log on to server
		/// </summary>
		FailedToLogOn = 5,
		/// <summary>
		/// Failed to connect to server
		/// </summary>
		FailedToConnect = 9,
	}
	#endregion
}
