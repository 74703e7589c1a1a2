/*
 * Declares the COM view of a microphone collection, where a device can be found by position or
 * string key, tested by object or string, and enumerated.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	[Guid("B750D896-E319-463B-A9B4-670B46A50E89")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IAudioDeviceCollection
	{
		AudioDevice this[int index] {get; }

		AudioDevice this[string index] {get; }

		int Count {get; }

		bool Contains(AudioDevice item);

		bool Contains(string item);

		int IndexOf(AudioDevice item);

		IEnumerator<AudioDevice> GetEnumerator();
	}
}
