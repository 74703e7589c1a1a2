using System;
using System.Runtime.InteropServices;

using System.Collections.Generic;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	/// <summary>
	/// Provides a sorted collection of <see cref="Recorder"/> objects.
	/// </summary>
	[Guid("7E73F19F-E848-4e6a-96C2-67C906CC9C83")]
    [ComVisible(true) ]
	[InterfaceType( ComInterfaceType.InterfaceIsIDispatch)]
	public interface IRecorderCollection
	{
		/// <summary>
		/// Returns the zero-based index of the specific <see cref="Recorder"/> object in <see cref="IRecorderCollection">IRecorderCollection</see>.
		/// </summary>
		/// <param name="item"><see cref="Recorder"/> object for which the index is requested.</param>
		/// <returns>The zero-based index in the collection of the <see cref="Recorder"/> object if found in the list; otherwise, -1.</returns>
		int  IndexOf(Recorder item);

		/// <summary>
		/// Gets the specific element at a certain position inside <see cref="IRecorderCollection">IRecorderCollection</see>.
		/// </summary>
		/// <param name="index">Index where to find the Recorder object.</param>
		/// <returns>The specific <see cref="Recorder"/> object at the specified index</returns>
		/// <remarks>It will return null if no element is found at the specific index.</remarks>
		Recorder this[int index] { get; }

		/// <summary>
		/// Gets the specific element inside <see cref="IRecorderCollection">IRecorderCollection</see>.
		/// </summary>
		/// <param name="index">The hostname of the <see cref="Recorder"/> to search for inside <see cref="IRecorderCollection">IRecorderCollection</see>.</param>
		/// <returns>The specific <see cref="Recorder"/> object</returns>
		/// <remarks>It will return null if the Recorder is not found.</remarks>
		Recorder this[string index] { get; }

		/// <summary>
		/// Determines whether a specific <see cref="Recorder"/> object is in <see cref="IRecorderCollection">IRecorderCollection</see>.
		/// </summary>
		/// <param name="item"><see cref="Recorder"/> object to locate in <see cref="IRecorderCollection">IRecorderCollection</see>.</param>
		/// <returns>
		/// true if item is in <see cref="IRecorderCollection">IRecorderCollection</see>; otherwise, false.
		/// </returns>
		bool Contains(Recorder item);

		/// <summary>
		/// Determines whether a specific <see cref="Recorder"/> object is in <see cref="IRecorderCollection">IRecorderCollection</see>.
		/// </summary>
		/// <param name="item">The hostname of the <see cref="Recorder"/> object to locate in <see cref="IRecorderCollection">IRecorderCollection</see>.</param>
		/// <returns>
		/// true if item is in <see cref="IRecorderCollection">IRecorderCollection</see>; otherwise, false.
		/// </returns>
		bool Contains(string item);

		/// <summary>
		/// Returns the number of <see cref="Recorder"/> objects in <see cref="IRecorderCollection">IRecorderCollection</see>.
		/// </summary>
		/// <returns>Number of <see cref="Recorder"/> objects in <see cref="IRecorderCollection">IRecorderCollection</see>.</returns>
		int Count { get; }

		/// <summary>
		/// This method will typically be used by the .NET runtime itself, but it can also be used by the user. The method returns a generic enumerator for the collection. This enables iteration over all the elements in the collection. The enumerator will return the <see cref="Recorder"/> objects in the collection in which they were added.
		/// </summary>
		/// <returns>Returns an enumerator of <see cref="Recorder"/> objects in <see cref="IRecorderCollection">IRecorderCollection</see>.</returns>
		IEnumerator<Recorder> GetEnumerator();
	}
}
