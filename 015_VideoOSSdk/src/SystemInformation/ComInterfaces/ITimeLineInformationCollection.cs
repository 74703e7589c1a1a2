using System;
using System.Runtime.InteropServices;

using System.Collections.Generic;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	/// <summary>
	/// Provides an indexed and sorted view of <see cref="TimeLineInformation">TimeLineInformations</see>.
	/// </summary>
    [ComVisible(true), 
    Guid("EA4B5A95-67D9-4222-B369-383B064E859D"),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITimeLineInformationCollection
    {
		/// <summary>
		/// Returns the zero-based index of the specific <see cref="TimeLineInformation">TimeLineInformation</see> object in <see cref="TimeLineInformationCollection">TimeLineInformationCollection</see>.
		/// </summary>
		/// <param name="item"><see cref="TimeLineInformation">TimeLineInformation</see> object for which the index is requested.</param>
		/// <returns>The zero-based index in the collection of the <see cref="TimeLineInformation">TimeLineInformation</see> object if found in the list; otherwise, -1.</returns>
		int  IndexOf(TimeLineInformation item);

		/// <summary>
		/// Gets the specific <see cref="TimeLineInformation">TimeLineInformation</see> at a certain position inside the collection of <see cref="TimeLineInformation">TimeLineInformation</see> objects. 
		/// </summary>
		/// <param name="index">Index where to find the TimeLineInformation object.</param>
		/// <returns>The <see cref="TimeLineInformation">TimeLineInformation</see> object at the specified index</returns>
		TimeLineInformation this[int index] { get; }

		/// <summary>
		/// Determines whether a specific <see cref="TimeLineInformation">TimeLineInformation</see> object is in <see cref="TimeLineInformationCollection">TimeLineInformation</see>.
		/// </summary>
		/// <param name="item"><see cref="TimeLineInformation">TimeLineInformation</see> object to locate in <see cref="TimeLineInformationCollection">TimeLineInformation</see>.</param>
		/// <returns>
		/// true if item is in <see cref="TimeLineInformationCollection">TimeLineInformation</see>; otherwise, false.
		/// </returns>
		bool Contains(TimeLineInformation item);

		/// <summary>
		/// Returns the number of <see cref="TimeLineInformation">TimeLineInformation</see> objects in <see cref="TimeLineInformationCollection">TimeLineInformation</see>.
		/// </summary>
		/// <returns>Number of <see cref="TimeLineInformation">TimeLineInformation</see> objects in <see cref="TimeLineInformationCollection">TimeLineInformation</see>.</returns>
		int Count { get; }

		/// <summary>
		/// This method will typically be used by the .NET runtime itself, but it can also be used by the user. The method returns a generic enumerator for the collection. This enables iteration over all the elements in the collection. The enumerator will return the <see cref="TimeLineInformation">TimeLineInformation</see> objects in the collection in which they were added.
		/// </summary>
		/// <returns>Returns an enumerator of <see cref="TimeLineInformation">TimeLineInformation</see> objects in <see cref="TimeLineInformationCollection">TimeLineInformation</see>.</returns>
		IEnumerator<TimeLineInformation> GetEnumerator();
		}

}
