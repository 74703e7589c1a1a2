using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation
{
	/// <summary>
	/// Describes known types of servers that the Central component can connect to.
	/// </summary>
	[ComVisibleAttribute(true)]
	public enum ServerTypes
	{
		/// <summary>
		/// The server of type EnterpriseServer
		/// </summary>
		ENTERPRISE,
		/// <summary>
		/// The new ProEase type server
		/// </summary>
		CORPORATE,
		/// <summary>
		/// Unknown empty type.
		/// </summary>
		UNKNOWN
	}
}
