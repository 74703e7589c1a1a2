using System;
using System.Runtime.InteropServices;

using System.Collections.Generic;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	/// <summary>
	/// Provides an indexed and sorted view of <see cref="SpeakerDevice">SpeakerDevices</see>.
	/// </summary> 
    [ComVisible(true), 
    Guid("FA2E888F-D765-439a-ACC8-4877C05210CD"), 
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISpeakerDeviceCollection
	{
		/// <summary>
		/// Returns the zero-based index of the specific <see cref="SpeakerDevice">SpeakerDevice</see> inside <see cref="SpeakerDeviceCollection">SpeakerDeviceCollection</see>.
		/// </summary>
		/// <param name="item">SpeakerDevice for which the index is requested.</param>
		/// <returns>
		/// The zero-based index of the value if found in the list; otherwise, -1.
		/// </returns>
		int  IndexOf(SpeakerDevice item);

		/// <summary>
		/// Gets the specific <see cref="SpeakerDevice">SpeakerDevice</see> at a certain position in <see cref="SpeakerDeviceCollection">SpeakerDeviceCollection</see>.
		/// </summary>
		/// <param name="index">Index where to find the SpeakerDevice.</param>
		/// <returns>The specific <see cref="SpeakerDevice">SpeakerDevice</see> at the specified index</returns>
		SpeakerDevice this[int index] { get; }

		/// <summary>
		/// Gets the specific <see cref="SpeakerDevice">SpeakerDevice</see> inside <see cref="SpeakerDeviceCollection">SpeakerDeviceCollection</see>.
		/// </summary>
		/// <param name="index">The SpeakerDevice fully qualified name for the wanted SpeakerDevice.</param>
		/// <returns>The specific <see cref="SpeakerDevice">SpeakerDevice</see></returns>
		SpeakerDevice this[string index] { get; }

		/// <summary>
		/// Determines whether a specific <see cref="SpeakerDevice">SpeakerDevice</see> is in the collection.
		/// </summary>
		/// <param name="item">The SpeakerDevice to locate in <see cref="SpeakerDeviceCollection">SpeakerDeviceCollection</see>.</param>
		/// <returns>
		/// true if item is in <see cref="SpeakerDeviceCollection">SpeakerDeviceCollection</see>; otherwise, false.
		/// </returns>
		bool Contains(SpeakerDevice item);

		/// <summary>
		/// Determines whether a specific SpeakerDevice is in the collection.
		/// </summary>
		/// <param name="item">The name of the <see cref="SpeakerDevice">SpeakerDevice</see> to locate in <see cref="SpeakerDeviceCollection">SpeakerDeviceCollection</see>.</param>
		/// <returns>
		/// true if item is in <see cref="SpeakerDeviceCollection">SpeakerDeviceCollection</see>; otherwise, false.
		/// </returns>
		bool Contains(string item);


		/// <summary>
		/// Returns the number of speaker devices in <see cref="SpeakerDeviceCollection">SpeakerDeviceCollection</see>.
		/// </summary>
		int Count { get;}

		/// <summary>
		/// This method will typically be used by the .NET runtime itself, but it can also be used by the user. The method returns a generic enumerator for the collection. This enables iteration over all the elements in the collection.
		/// </summary>
		/// <returns>Enumerator for <see cref="SpeakerDeviceCollection">SpeakerDeviceCollection</see>.</returns>
		IEnumerator<SpeakerDevice> GetEnumerator();
	}
}
