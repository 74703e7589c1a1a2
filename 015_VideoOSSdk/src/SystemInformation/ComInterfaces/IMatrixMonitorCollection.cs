using System;
using System.Runtime.InteropServices;

using System.Collections.Generic;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// This interface is the interface to the SDK developer for the <see cref="MatrixMonitor"/> object. It contains events, properties and methods
    /// to provide access to the <see cref="MatrixMonitor"/> with all the information and methods needed for generic usage of the SDK-DLLs in COM-enabled environments like C, Java, COM-enabled scripting language, etc. 
    /// </summary>
    [ComVisible(true), Guid("A36BAC40-E0FF-418d-9376-CA03682BF5ED"),
     InterfaceType(ComInterfaceType.InterfaceIsIDispatch)
    ]
    public interface IMatrixMonitorCollection
    {
        /// <summary>
        /// Gets the index of the specific <see cref="MatrixMonitor"/> in the IndexMatrixMonitorCollection interface. The index can be used in get property <see cref="IMatrixMonitorCollection.this[int]">IndexMatrixMonitorCollection[int]</see>. If the item is not in the collection, -1 is returned.
        /// </summary>
        /// <param name="item">The MatrixMonitor containing the OutputDevices to get the index for.</param>
        /// <returns>The index of the value if found in the list; otherwise, -1.</returns>
        int IndexOf(MatrixMonitor item);

        /// <summary>
        /// Gets the specific <see cref="MatrixMonitor"/> at a certain position in the IndexMatrixMonitorCollection interface.
        /// </summary>
        /// <param name="index">Index where to find the MatrixMonitor.</param>
        /// <returns>The specific <c>MatrixMonitor</c> at the specified position</returns>
        MatrixMonitor this[int index] { get;}

        /// <summary>
        /// Gets the specific <see cref="MatrixMonitor"/> inside the IndexMatrixMonitorCollection interface from the MatrixMonitor hostname and unique name (<see cref="IMatrixMonitor.FullName">FullName</see>).
        /// </summary>
        /// <param name="index">The MatrixMonitor hostname and unique name (<see cref="IMatrixMonitor.FullName">FullName</see>) for the wanted <see cref="MatrixMonitor"/>.</param>
        /// <returns>The specific <c>MatrixMonitor</c></returns>
        MatrixMonitor this[string index] { get; }

        /// <summary>
        /// Determines whether a specific <see cref="MatrixMonitor"/> is in the IndexMatrixMonitorCollection interface.
        /// </summary>
        /// <param name="item">The MatrixMonitor to locate in the IndexMatrixMonitorCollection interface.</param>
        /// <returns>True if item is in the <c>IndexMatrixMonitorCollection</c>; otherwise, false.</returns>
        bool Contains(MatrixMonitor item);

        /// <summary>
        /// Determines whether a specific <see cref="MatrixMonitor"/> is in the IndexMatrixMonitorCollection interface.
        /// </summary>
        /// <param name="item">An string containing the MatrixMonitor hostname and unique name (<see cref="IMatrixMonitor.FullName">FullName</see>) for the wanted <see cref="MatrixMonitor"/>.</param>
        /// <returns>True if item is in the <c>IndexMatrixMonitorCollection</c>; otherwise, false.</returns>
        bool Contains(string item);

        /// <summary>
        /// Gets the actual number of items in the <see cref="MatrixMonitorCollection"/>.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// This method will typically be used by the .NET runtime itself, but it can also be used by the user. The method returns a generic enumerator for the collection. This enables iteration over all the elements in the collection.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{MatrixMonitor}">Enumerator</see> for the <c>MatrixMonitorCollection</c>.</returns>
        IEnumerator<MatrixMonitor> GetEnumerator();
    }
}
