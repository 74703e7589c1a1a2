using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.Central
{
    /// <summary>
    /// Collection of all <see cref="CentralDevice"/> objects located by Central SDK.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("067B2881-8794-4aef-8899-B321BA1272DE")]
    public class CentralDeviceCollection : ReadOnlyCollection<Central.CentralDevice>, ComInterfaces.ICentralDeviceCollection
    {
        /// <summary>
        /// Wraps the given list without copying it, so later changes to that list show through this
        /// collection.
        /// </summary>
        internal CentralDeviceCollection(IList<Central.CentralDevice> list)
            : base(list)
        {
        }

        /// <summary> Provides enumeration of <see cref="CentralDevice"/> nodes.</summary>
        /// <returns>IEnumerator of <see cref="CentralDevice"/></returns>
        new public IEnumerator<Central.CentralDevice> GetEnumerator()
        {
            return base.GetEnumerator();
        }

        #region ICentralDeviceCollection Members
        /// <summary>
        /// Indexer for COM callers; the explicit interface member forwards to the read-only base
        /// indexer.
        /// </summary>
        Central.CentralDevice ComInterfaces.ICentralDeviceCollection.this[int listIndex]
        {
            get
            {
                return this[listIndex];
            }
        }
        #endregion
    }
}
