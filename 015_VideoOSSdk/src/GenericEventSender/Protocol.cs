using System.Runtime.InteropServices;

namespace VideoOS.Sdk.GenericEventSender
{
	/// <summary>
	/// Enumeration of supported transport layer protocols
	/// </summary>
	[ComVisible(true)]
	public enum Protocol
	{
		/// <summary>
		/// UDP - simple datagram based protocol without guarantees
		/// </summary>
		Udp,
		/// <summary>
		/// TCP - Socket layer protocol
		/// </summary>
		Tcp
	}
}
