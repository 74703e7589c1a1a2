/*
 * Declares the read-only COM view of a collection of CentralDevice objects, with indexed access, a
 * count, membership and position lookup, and enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VideoOS.Sdk.Central;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.Central.ComInterfaces
{
	/// <summary>
	/// The interface is dispatch-only, so COM callers find each member by name at run time.
	/// </summary>
	[ComVisible(true)]
	[Guid("C503157C-9813-48c6-92D0-917982379D78")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ICentralDeviceCollection
	{
		Central.CentralDevice this[int index] {get; }

		int Count {get; }

		bool Contains(Central.CentralDevice item);

		int IndexOf(Central.CentralDevice item);

		System.Collections.Generic.IEnumerator<Central.CentralDevice> GetEnumerator();
	}
}
