/*
 * Declares the read-only COM view of a system status reading: when it was last updated, current
 * and peak CPU usage, physical and virtual memory used and free, and free disk space.
 */
using System;
using System.Runtime.InteropServices;
using VideoOS.Sdk.Central;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.Central.ComInterfaces
{
	[ComVisible(true)]
	[Guid("31406031-5B4A-4c1d-89DE-75525208E262")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISystemStatus
	{
		DateTime LastUpdated { get; }

		double CpuUsage { get; }

		double CpuPeek{ get; }

		int MemoryUsed{ get; }

		int MemoryFree{ get; }

		int VirtualMemoryUsed{ get; }

		int VirtualMemoryFree{ get; }

		int DiskFree{ get; }

	}
}
