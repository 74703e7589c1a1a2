using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using VideoOS.Sdk.SystemInformation.ComInterfaces;
namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Contains a list of Alerts. Used for returning Alert information from underlying SDK calls.
    /// </summary>
    [Guid("98326EEE-8B00-4104-B9D2-4B9D7FB3DC0C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class AlertCollection: IAlertCollection, IList<Alert>
    {
        #region Internal data
        /// <summary>
        /// Internal function only. A list of alerts.
        /// </summary>
        private List<Alert> _list = new List<Alert>();
        /// <summary>
        /// Names of the alerts
        /// </summary>
        private Dictionary<string, Alert> _names = new Dictionary<string, Alert>();
        /// <summary>
        /// Internal function only
        /// </summary>
        private SystemInfo _systemInfo;
        #endregion

        /// <summary>
        /// Create collection based on a list of Alert objects.
        /// </summary>
        /// <param name="alerts">A list of Alert objects.</param>
        internal void CreateAlertCollection(VideoOS.Common.Proxy.Server.AlertOccurrence[] alerts)
        {
            // Occurrences built here carry no SystemInfo, so calling GetAlertsAtTime on them fails
            // on the null reference, and that error is caught inside GetAlertsAtTime.
            Alert alert;
            // Each call appends; a null array throws and an empty array adds nothing. _names is
            // not filled here, so the string indexer finds nothing in a collection built this way.
            foreach (VideoOS.Common.Proxy.Server.AlertOccurrence occ in alerts)
            {
                alert = new Alert(occ.AlertId, occ.Time);
                _list.Add(alert);
            }
        }

        /// <summary>
        /// Creates an empty collection that CreateAlertCollection fills afterwards with server
        /// results.
        /// </summary>
        internal AlertCollection()
        {
        }
        #region Internal data
        /// <summary>
        /// Internal function only.
        /// </summary>
        /// <param name="systemInfo">Internal function only.</param>
        internal AlertCollection(SystemInfo systemInfo)
        {
            // With a null SystemInfo or no configuration, the collection stays empty and
            // _systemInfo stays null, without any exception.
            if (systemInfo == null)
                return;
            if (systemInfo.ConfigurationInfo == null)
                return;
            _systemInfo = systemInfo;
            Alert alert;
            foreach (VideoOS.Common.Proxy.Server.AlertTypeInfo alertTypeInfo in _systemInfo.ConfigurationInfo.AlertTypes)
            {
                // Alert types have no occurrence time, so DateTime.MinValue marks the Time as not
                // set.
                alert = new Alert(alertTypeInfo.AlertTypeId, DateTime.MinValue, _systemInfo);
                _list.Add(alert);
                // Both the name and the id string map to the same alert. A later type that has the
                // same name, or a name equal to another type's id text, overwrites the entry,
                // although _list still keeps every alert.
                _names[alertTypeInfo.Name] = alert;
                // The id key is the Guid's default "D" format, so a lookup has to use that same
                // format, for example lowercase with hyphens.
                _names[alertTypeInfo.AlertTypeId.ToString()] = alert;
            }
        }
        #endregion

        #region IList<Alert> Members

        /// <summary>
        /// Searches for the specified Alert and returns the zero-based index of the first occurrence within the entire collection.
        /// </summary>
        /// <param name="item">The Alert to locate in the collection. The value can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>The zero-based index of the first occurrence of Alert within the entire collection, if found; otherwise, –1.</returns>
        public int IndexOf(Alert item)
        {
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="index">-</param>
        /// <param name="item">-</param>
        void IList<Alert>.Insert(int index, Alert item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="index">-</param>
        void IList<Alert>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a specific Alert, given an index.
        /// </summary>
        public Alert this[int index]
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
        /// Gets a specific Alert, given its name or id.
        /// </summary>
        public Alert this[String index]
        {
            get
            {
                // An unknown name or id throws KeyNotFoundException instead of returning null.
                return _names[index];
            }
            set
            {
                // Setting by name always throws; the mapping is fixed when the collection is
                // built.
                throw new NotSupportedException();
            }
        }
        #endregion

        #region ICollection<Alert> Members

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="item">-</param>
        void ICollection<Alert>.Add(Alert item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        void ICollection<Alert>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether the Alert is in the collection.
        /// </summary>
        /// <param name="item">The object to locate in the collection. The value can be null.</param>
        /// <returns>true if item is found in the collection; otherwise, false</returns>
        public bool Contains(Alert item)
        {
            return _list.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the collection to an Array instance, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from the collection. The array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        void ICollection<Alert>.CopyTo(Alert[] array, int arrayIndex)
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
        bool ICollection<Alert>.IsReadOnly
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
        bool ICollection<Alert>.Remove(Alert item)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IEnumerable<Alert> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A System.Collections.Generic.IEnumerator{Alert} that can be used to iterate through the collection.</returns>
        public IEnumerator<Alert> GetEnumerator()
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
