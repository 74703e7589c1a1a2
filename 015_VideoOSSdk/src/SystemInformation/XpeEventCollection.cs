/*
 * Builds a read-only list of XpeEvent objects from the event types in the configuration, and
 * optionally from event elements in an XML node. Each event is kept twice: in a list for position
 * and enumeration, and in a dictionary keyed by its Id, FullName and Name for string lookup.
 * Events are added only by the constructors and CreateXpeEventCollection, while every mutating
 * IList and ICollection member throws NotSupportedException.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using VideoOS.Common.Proxy.Server;
using VideoOS.Sdk.SystemInformation.ComInterfaces;

namespace VideoOS.Sdk.SystemInformation
{
	/// <summary>
	/// Collection of events
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces(typeof(IXpeEventCollection)), Guid("0DEE8D08-B443-411d-BD25-573C75C12C9B")]
    public class XpeEventCollection : IXpeEventCollection, IList<XpeEvent>
	{
		private SystemInfo _systemInfo;
		private List<XpeEvent> _list = new List<XpeEvent>();
		/// <summary>
		/// Id, FullName and Name keys share one dictionary, so a later event overwrites any
		/// existing entry with the same key.
		/// </summary>
		private Dictionary<string, XpeEvent> _names = new Dictionary<string, XpeEvent>();

		internal XpeEventCollection(SystemInfo systemInfo)
		{
            _systemInfo = systemInfo;
            // With no configuration info, the collection starts empty; only the XML constructor
            // can then fill it.
            if (_systemInfo.ConfigurationInfo != null)
                CreateXpeEventCollection();
        }

		/// <summary>
		/// Chains to the other constructor, so configuration events load first; an XML event with
		/// the same Id then replaces that entry and moves to the end of the list.
		/// </summary>
		internal XpeEventCollection(SystemInfo systemInfo, XmlElement node) :
			this(systemInfo)
		{
			XmlNodeList eventNodes = node.SelectNodes(".//event");
			foreach (XmlElement el in eventNodes)
			{
				XpeEvent evt = new XpeEvent(_systemInfo, el);
				// Removing the earlier event with this Id keeps the list from holding two events
				// for one Id, so Count matches the number of distinct Ids.
				if (_names.ContainsKey(evt.Id))
					_list.Remove(_names[evt.Id]);
				_list.Add(evt);
				_names[evt.Id] = evt;
				_names[evt.FullName] = evt;
                _names[evt.Name] = evt;
            }
		}

        /// <summary>
        /// Calling this again replaces events by Id rather than duplicating them, though replaced
        /// events move to the end of the list.
        /// </summary>
        internal void CreateXpeEventCollection()
        {
            foreach (EventTypeInfo evtInfo in _systemInfo.ConfigurationInfo.EventTypes)
            {
                XpeEvent evt = new XpeEvent(_systemInfo, evtInfo);
                if (_names.ContainsKey(evt.Id))
                    _list.Remove(_names[evt.Id]);
                _list.Add(evt);
                _names[evt.Id] = evt;
                _names[evt.FullName] = evt;
                _names[evt.Name] = evt;
            }
        }

        #region IList<XpeEvent> Members

        public int IndexOf(XpeEvent item)
        {
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Mutators are explicit implementations, so they are hidden unless the object is used
        /// through IList or ICollection.
        /// </summary>
        void IList<XpeEvent>.Insert(int index, XpeEvent item)
        {
            throw new System.NotSupportedException();
        }

        void IList<XpeEvent>.RemoveAt(int index)
        {
            throw new System.NotSupportedException();
        }

        public XpeEvent this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        #endregion
        #region get by name
        /// <summary>
        /// Returns XpeEvent by name
        /// </summary>
        public XpeEvent this[string index]
        {
            get
            {
                // The dictionary indexer throws KeyNotFoundException for an unknown key; check
                // with Contains(string) first.
                return _names[index];
            }
        }
        #endregion

        #region ICollection<XpeEvent> Members

        void ICollection<XpeEvent>.Add(XpeEvent item)
        {
            throw new System.NotSupportedException();
        }

        void ICollection<XpeEvent>.Clear()
        {
            throw new System.NotSupportedException();
        }

        public bool Contains(XpeEvent item)
        {
            return _list.Contains(item);
        }
        public bool Contains(string item)
        {
            return _names.ContainsKey(item);
        }

        void ICollection<XpeEvent>.CopyTo(XpeEvent[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        bool ICollection<XpeEvent>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<XpeEvent>.Remove(XpeEvent item)
        {
            throw new System.NotSupportedException();
        }
        #endregion
        #region IEnumerable<XpeEvent> Members

        public IEnumerator<XpeEvent> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion
    }
}
