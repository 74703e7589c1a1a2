using System;
using System.Runtime.InteropServices;

using System.Collections.Generic;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// Provides an indexed and sorted view of <see cref="OutputDevice">OutputDevices</see>.
    /// </summary>
    [ComVisible(true), Guid("B8C05D56-0FA0-4a47-B3AD-004C90FF587D"), 
     InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutputDeviceCollection
    {
        /// <summary>
        /// Returns the zero-based index of the specific OutputDevice inside OutputDeviceCollection.
        /// </summary>
        /// <param name="item">The OutputDevice containing the OutputDevices to get the zero-based index for.</param>
        /// <returns>
        /// The zero-based index of the value if found in the list; otherwise, -1.
        /// </returns>
        int IndexOf(OutputDevice item);

        /// <summary>
        /// Gets the specific output device at a certain position in OutputDeviceCollection.
        /// </summary>
        /// <param name="index">Index where to find the OutputDevice.</param>
        /// <returns>The specific OutputDevice at the specified index</returns>
        OutputDevice this[int index] { get; }

        /// <summary>
        /// Gets the specific outputdevice inside the OutputDeviceCollectionv.
        /// </summary>
        /// <param name="index">The OutputDevice hostname and unique name for the wanted OutputDevice.</param>
        /// <returns>The specific OutputDevice</returns>
        OutputDevice this[string index] { get; }

        /// <summary>
        /// Determines whether a specific OutputDevice is in the output devices collection.
        /// </summary>
        /// <param name="item">The OutputDevice to locate in the Outputdevices.</param>
        /// <returns>
        /// true if item is in the OutputDeviceCollection; otherwise, false.
        /// </returns>
        bool Contains(OutputDevice item);

        /// <summary>
        /// Determines whether a specific OutputDevice is in the output devices collection.
        /// </summary>
        /// <param name="item">A string containing the OutputDevice hostname and unique name for the wanted OutputDevice.</param>
        /// <returns>
        /// true if item is in the OutputDeviceCollection; otherwise, false.
        /// </returns>
        bool Contains(string item);

        /// <summary>
        /// Returns the actual number of items in the output devices collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// This method will typically be used by the .NET runtime itself, but it can also be used by the user. The method returns a generic enumerator for the collection. This enables iteration over all the elements in the collection.
        /// </summary>
        /// <returns>Enumerator for the OutputDeviceCollection.</returns>
        IEnumerator<OutputDevice> GetEnumerator();
    }
}
