using System;
using System.Runtime.InteropServices;

using System.Collections.Generic;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// Provides an indexed and sorted view of <see cref="Preset"/> classes. The collection of classes in this class may be read-only depending on the way the PresetCollection class was created (if created from system info then the collection is read-only).
    /// </summary>
    /// <remarks>
    /// If the PresetCollection is populated from the system info, then any presets that have not been named via the server configuration application will be added by on a delayed basis, and MissingPresetEventArgs will be fired. Those events are handled internally. This is solely a performance issue.
    /// </remarks>
    [ComVisible(true)]
    [Guid("F7BE3A7E-C393-4c62-8D9F-D96EFE595DD1"), 
     InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPresetCollection
    {

        /// <summary>
        /// Returns the zero-based index of the preset object used in <see cref="IPresetCollection">IPresetCollection</see>.
        /// </summary>
        /// <param name="item"><see cref="Preset">Preset</see> object for which the index is requested.</param>
        /// <returns>The zero-based index in the collection of the Preset object if found in the list; otherwise, -1.</returns>
        int IndexOf(Preset item);

        /// <summary>
        /// Gets the specific element at a certain position inside the collection of <see cref="Preset"/> objects. 
        /// </summary>
        /// <param name="index">Index where to find the Preset object.</param>
        /// <returns>The <see cref="Preset"/> object at the specified index</returns>
        /// <remarks>It will return null if no element is found at the specific index.</remarks>
        Preset this[int index] { get; set; }

        /// <summary>
        /// Gets the specific element inside <see cref="PresetCollection"/>.
        /// </summary>
        /// <param name="index">The <see cref="Preset"/> object to search for inside the collection of Preset objects.</param>
        /// <returns>The <see cref="Preset"/> object</returns>
        /// <remarks>It will return null if the Preset object is not found.</remarks>
        Preset this[string index] { get; }

        /// <summary>
        /// Determines whether a specific <see cref="Preset"/> object is in <see cref="PresetCollection">PresetCollection</see>.
        /// </summary>
        /// <param name="item"><see cref="Preset"/> object to locate in <see cref="PresetCollection"/>.</param>
        /// <returns>
        /// true if item is in <see cref="PresetCollection"/>; otherwise, false.
        /// </returns>
        bool Contains(Preset item);
        /// <summary>
        /// Determines whether a specific Preset is in <see cref="PresetCollection"/>.
        /// </summary>
        /// <param name="item">The name of the Preset object to locate in <see cref="PresetCollection"/>.</param>
        /// <returns>
        /// true if item is in <see cref="PresetCollection"/>; otherwise, false.
        /// </returns>
        bool Contains(string item);


        /// <summary>
        /// Returns the number of Preset objects in <see cref="PresetCollection"/>.
        /// </summary>
        /// <returns>Number of Preset objects in <see cref="PresetCollection"/>.</returns>
        int Count { get; }

        /// <summary>
        /// This method will typically be used by the .NET runtime itself, but it can also be used by the user. The method returns a generic enumerator for the collection. This enables iteration over all the elements in the collection. The enumerator will return the Preset objects in the collection in which they were added.
        /// </summary>
        /// <returns>Returns an enumerator of Preset objects in <see cref="PresetCollection"/>.</returns>
        IEnumerator<Preset> GetEnumerator();
    }
}
