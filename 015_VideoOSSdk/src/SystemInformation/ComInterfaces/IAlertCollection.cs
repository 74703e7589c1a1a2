/*
 * Declares the COM view of an alert collection: lookup by position or string key, count,
 * membership, position and enumeration of its alerts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	[Guid("F4D2F360-A844-4800-A6B7-FB0095347B71")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IAlertCollection
	{
		Alert this[int index] {get; }

		Alert this[string index] {get; }

		int Count {get; }

		bool Contains(Alert item);

		int IndexOf(Alert item);

		IEnumerator<Alert> GetEnumerator();
	}
}
