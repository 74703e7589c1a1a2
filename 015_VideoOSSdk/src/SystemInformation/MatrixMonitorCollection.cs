using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

using VideoOS.Sdk.SystemInformation.ComInterfaces;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Contains a list of MatrixMonitor objects in a system.
    /// </summary>
    [Guid("4F6D0636-5B9B-432e-A630-101F7B78FB64")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class MatrixMonitorCollection : IMatrixMonitorCollection, IList<MatrixMonitor>
    {
        #region Internal data
        /// <summary>
        /// Internal function only.
        /// </summary>
        private SystemInfo _systemInfo;
        /// <summary>
        /// Internal function only. A list of matrix monitors.
        /// </summary>
        private List<MatrixMonitor> _list = new List<MatrixMonitor>();
        /// <summary>
        /// Names of matrix monitor entries
        /// </summary>
        private Dictionary<string, MatrixMonitor> _names = new Dictionary<string, MatrixMonitor>();
        #endregion
        internal MatrixMonitorCollection(SystemInfo systemInfo)
        {
            // A null systemInfo throws on the next line; the collection does not guard against it
            // the way AlertCollection does.
            _systemInfo = systemInfo;
            if (_systemInfo.ConfigurationInfo != null)
            {
                // Server configuration is loaded first. The XML constructor chains here, so XML
                // entries are applied on top of it.
                createMatricCollection();
            }
        }

        internal MatrixMonitorCollection(SystemInfo systemInfo, XmlElement node)
            :this(systemInfo)
		{
            // The ".//" path matches matrixmonitor elements at any depth under node, not only
            // direct children.
            XmlNodeList list = node.SelectNodes(".//matrixmonitor");
            MatrixMonitor mm;
            foreach (XmlElement monitorNode in list)
            {
                mm = new MatrixMonitor(_systemInfo, monitorNode);
                // An entry whose Id is already present replaces the earlier object in _list, so
                // each Id appears once. The replacement goes to the end of the list instead of
                // keeping the old position.
                if (_names.ContainsKey(mm.Id))
                    _list.Remove(_names[mm.Id]);
                _list.Add(mm);
                _names[mm.Id] = mm;
                // Id, FullName and Name all map to the same object. If one monitor's name equals
                // another's id, whichever was written last wins that key.
                _names[mm.FullName] = mm;
                _names[mm.Name] = mm;
            }
		}

        /// <summary>
        /// Each call adds to the current contents. An existing Id is replaced, but name keys left
        /// from a replaced object whose name has since changed stay in _names.
        /// </summary>
        internal void createMatricCollection()
        {
            MatrixMonitor monitor;
            foreach (VideoOS.Common.Proxy.Server.MatrixMonitorInfo mInfo in _systemInfo.ConfigurationInfo.MatrixMonitors)
            {
                monitor = new MatrixMonitor(_systemInfo, mInfo);
                // This is the same replace-by-Id rule as in the XML constructor, so monitors
                // repeated across configuration and XML end up as one entry.
                if (_names.ContainsKey(monitor.Id))
                    _list.Remove(_names[monitor.Id]);
                _list.Add(monitor);
                _names[monitor.Id] = monitor;
                _names[monitor.FullName] = monitor;
                _names[monitor.Name] = monitor;
            }
        }

        #region IList<MatrixMonitor> Members

        /// <summary>
        /// Searches for the specified MatrixMonitor and returns the zero-based index of the first occurrence within the entire collection.
        /// </summary>
        /// <param name="item">The MatrixMonitor to locate in the collection. The value can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>The zero-based index of the first occurrence of MatrixMonitor within the entire collection, if found; otherwise, –1.</returns>
        public int IndexOf(MatrixMonitor item)
        {
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="index">-</param>
        /// <param name="item">-</param>
        void IList<MatrixMonitor>.Insert(int index, MatrixMonitor item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="index">-</param>
        void IList<MatrixMonitor>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a specific MatrixMonitor, given an index.
        /// </summary>
        public MatrixMonitor this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets a specific MatrixMonitor, given a string index, the id for the matrix monitor.
        /// </summary>
        public MatrixMonitor this[String index]
        {
            get
            {
                // Accepts an id, full name or name; an unknown key throws KeyNotFoundException.
                return _names[index];
            }
        }
        #endregion

        #region ICollection<MatrixMonitor> Members

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="item">-</param>
        void ICollection<MatrixMonitor>.Add(MatrixMonitor item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        void ICollection<MatrixMonitor>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether the MatrixMonitor is in the collection.
        /// </summary>
        /// <param name="item">The object to locate in the collection. The value can be null.</param>
        /// <returns>true if item is found in the collection; otherwise, false</returns>
        public bool Contains(MatrixMonitor item)
        {
            return _list.Contains(item);
        }

        /// <summary>
        /// Determines whether a Matrix Monitor is in the collection.
        /// </summary>
        /// <param name="item">The name or id of the matrix monitor to locate in the collection. The value can be null.</param>
        /// <returns>true if item is found in the collection; otherwise, false</returns>
        public bool Contains(String item)
        {
            // Passing null throws ArgumentNullException from Dictionary, although the
            // documentation above says null is accepted.
            return _names.ContainsKey(item);
        }

        /// <summary>
        /// Copies the elements of the collection to an Array instance, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from the collection. The array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        void ICollection<MatrixMonitor>.CopyTo(MatrixMonitor[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        bool ICollection<MatrixMonitor>.IsReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="item">-</param>
        bool ICollection<MatrixMonitor>.Remove(MatrixMonitor item)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IEnumerable<MatrixMonitor> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A System.Collections.Generic.IEnumerator{MatrixMonitor} that can be used to iterate through the collection.</returns>
        public IEnumerator<MatrixMonitor> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members


        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An System.Collections.IEnumerator object that can be used to iterate through the collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion
    }
}
