using System;
using System.Runtime.InteropServices;

using System.Collections.Generic;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// Provides a sorted collection of <see cref="XpeEvent"/> objects..
    /// </summary>
    /// <seealso cref="SystemInfo.Events"/>
    /// <seealso cref="Recorder.Events"/>
    [ComVisible(true), 
     Guid("5EE84C7F-4570-40f4-A8B4-96D471AF0867"), 
     InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IXpeEventCollection
    {
        /// <summary>
		/// Returns the zero-based index of the specific <see cref="XpeEvent"/> object in <seealso cref="XpeEventCollection" />.
        /// </summary>
        /// <param name="item"><see cref="XpeEvent">XpeEvent</see> object for which the index is requested.</param>
		/// <returns>The zero-based index in the collection of the <see cref="XpeEvent"/> object if found in the list; otherwise, -1.</returns>
        /// <remarks>
        /// WARNING: The result of this method can change at any time because items in the collection can be disposed when the collection is updated with changes from the server. 
        /// </remarks>
        int IndexOf(XpeEvent item);

        /// <summary>
        /// Gets the specific element at a certain position inside the collection.
        /// </summary>
        /// <param name="index">Index where to find the XpeEvent object.</param>
        /// <returns>The specific <see cref="XpeEvent"/> object at the specified index</returns>
        /// <remarks>It will return null if no element is found at the specific index. </remarks>
        XpeEvent this[int index] { get; }

        /// <summary>
		/// Gets the specific element inside <seealso cref="XpeEventCollection"/>.
        /// </summary>
		/// <param name="index">The <see cref="XpeEvent"/> object to search for inside <seealso cref="XpeEventCollection"/>.</param>
		/// <returns>The specific <see cref="XpeEvent"/> object</returns>
		/// <remarks>It will return null if the XpeEvent object is not found.</remarks>
        XpeEvent this[string index] { get; }

        /// <summary>
		/// Determines whether a specific <see cref="XpeEvent"/> object is in <seealso cref="XpeEventCollection"/>.
        /// </summary>
		/// <param name="item"><see cref="XpeEvent">XpeEvent</see> object to locate in <seealso cref="XpeEventCollection"/>.</param>
        /// <returns>
		/// true if item is in <seealso cref="XpeEventCollection"/>; otherwise, false.
        /// </returns>
        bool Contains(XpeEvent item);

        /// <summary>
		/// Determines whether a specific XpeEvent is in <seealso cref="XpeEventCollection"/>.
        /// </summary>
		/// <param name="item">The name of the <see cref="XpeEvent">XpeEvent</see> object to locate in <seealso cref="XpeEventCollection"/>.</param>
        /// <returns>
		/// true if item is in <seealso cref="XpeEventCollection"/>; otherwise, false.
        /// </returns>
        bool Contains(string item);

        /// <summary>
		/// Returns the number of <see cref="XpeEvent"/> objects in <seealso cref="XpeEventCollection"/>.
        /// </summary>
		/// <returns>Number of <see cref="XpeEvent"/> objects in <seealso cref="XpeEventCollection"/>.</returns>
        int Count { get; }

        /// <summary>
        /// This method will typically be used by the .NET runtime itself, but it can also be used by the user. The method returns a generic enumerator for the collection. This enables iteration over all the elements in the collection. The enumerator will return the <see cref="XpeEvent"/> objects in the collection in which they were added.
        /// </summary>
		/// <returns>Returns an enumerator of <see cref="XpeEvent"/> objects in <seealso cref="XpeEventCollection"/>.</returns>
        IEnumerator<XpeEvent> GetEnumerator();
    }
}
