/*
 * Declares the IDispatch interface COM clients use for an alert: its id and time, and queries for
 * alerts within hour and count limits around a time or now.
 */
using System;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	[Guid("991832B5-392A-4462-9EF6-3466529E8A3E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IAlert
	{
		string Id { get; }

		DateTime Time { get; }

		AlertCollection GetAlertsAtTime(DateTime Time, int hoursBefore, int maxCountBefore, int hoursAfter, int maxCountAfter);

		AlertCollection GetAlertsNow(int hoursBefore, int maxCountBefore);
	}
}
