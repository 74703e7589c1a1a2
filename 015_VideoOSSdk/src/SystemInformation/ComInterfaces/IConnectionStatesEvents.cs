using System;
using System.Runtime.InteropServices;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	/// <summary>
	/// [COM interface definition of <see cref="IConnectionStatesEvents"/>]
	/// Connection state changed event
	///
	/// Requirements and implications for using the <see cref="ConnectionStateChanged"/> event.\n
	/// It is not guaranteed that the ConnectionStateChanged event will be fired with the same object as the initiating Login() call and for all connections.\n
	/// It is possible for multiple connect object instances to exist in COM land while only one instance of the client.\n
	/// Applicaiton states - each connect object should therefore use an event handler and check the application state before making client actions.\n
	/// Non blocking - using events to block/release a login proces is discouraged since the event may return for another connection object instance or may go unexpected.\n
	/// </summary>
	[Guid("DFBF4316-08DF-4710-A6E8-24DE3536E1D5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IConnectionStatesEvents
	{
		/// <summary>
		/// COM event sinks call this member by dispatch id 1, so the id must stay fixed. The
		/// signature must match ConnectionStateChangedEventHandler, which has the same sender and
		/// args.
		/// </summary>
		[DispId(1)] void ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e);
	}
}
