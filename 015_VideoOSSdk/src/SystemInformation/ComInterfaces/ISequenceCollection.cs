using System;
using System.Runtime.InteropServices;

using System.Collections.Generic;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// Provides an indexed and sorted view of <see cref="Sequence">Sequences</see>.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
     ComVisible(true),
     Guid("1CD904D4-9937-4734-97B4-96A89F7999FF")]
    public interface ISequenceCollection
    {
        /// <summary>
		/// Returns the zero-based index of the specific <see cref="Sequence"/> object in the IndexSequenceCollection interface.
        /// </summary>
        /// <param name="item"><see cref="Sequence">Sequence</see> object for which the index is requested.</param>
        /// <returns>The zero-based index in the collection of the Sequence object if found in the list; otherwise, -1.</returns>
        int IndexOf(Sequence item);

        /// <summary>
        /// Gets the specific element at a certain position inside <see cref="SequenceCollection">SequenceCollection</see>.
        /// </summary>
        /// <param name="index">Index where to find the <see cref="Sequence"/> object.</param>
        /// <returns>The specific Sequence object at the specified index</returns>
        /// <remarks>It will return null if no element is found at the specific index.</remarks>
        Sequence this[int index] { get; }


        /// <summary>
        /// Determines whether a specific <see cref="Sequence"/> object is in <see cref="SequenceCollection">SequenceCollection</see>.
        /// </summary>
        /// <param name="item">Sequence object to locate in <see cref="SequenceCollection">SequenceCollection</see>.</param>
        /// <returns>
        /// true if item is in <see cref="SequenceCollection">SequenceCollection</see>; otherwise, false.
        /// </returns>
        bool Contains(Sequence item);

        /// <summary>
		/// Returns the number of <see cref="Sequence"/> objects in the IndexSequenceCollection interface.
        /// </summary>
		/// <returns>Number of <see cref="Sequence"/> objects in <see cref="SequenceCollection">SequenceCollection</see>.</returns>
        int Count { get; }

        /// <summary>
        /// Returns an enumerator to access all the Sequence entries in this collection.
        /// </summary>
        /// <returns>Returns an enumerator of sequences in <see cref="SequenceCollection">SequenceCollection</see>.</returns>
        IEnumerator<Sequence> GetEnumerator();
    }
}
