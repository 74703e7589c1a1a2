using System;
using System.Runtime.InteropServices;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	/// <summary>
	/// COM interface definition of ConnectionStateChangedEventArgs
	/// </summary>
	[Guid("AA722A77-3E0C-4c55-A2E2-FC7F72363596")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IConnectionStateChangedEventArgs
	{
		/// <summary>
		/// returns an enumerated value describing the connection state of the <see cref="VideoOS.Sdk.SystemInformation.Presentation"/> object raising the event.
		/// </summary>
		/// <returns><see cref="VideoOS.Sdk.SystemInformation.ConnectStates"/>: the connection state of the current connection</returns>
		ConnectStates ConnectionState {get; }

	}
}
