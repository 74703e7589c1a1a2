using System.Xml;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using VideoOS.Sdk.SystemInformation.ComInterfaces;
using VideoOS.Common.Proxy.Server;
namespace VideoOS.Sdk.SystemInformation
{
	/// <summary>
	/// Collection of <see cref="Preset"/> objects
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("25413825-2AA2-437e-8662-0508B315AE16")]
	public class PresetCollection : IPresetCollection, IList<Preset>, ICollection<Preset>, IEnumerable<Preset>, IEnumerable
	{
		private SystemInfo _systemInfo;
		List<Preset> _list = new List<Preset> ();
        /// <summary>
        /// Keys are case-sensitive, since the dictionary uses the default string comparer.
        /// </summary>
        Dictionary<string, Preset> _names = new Dictionary<string, Preset>();

        /// <summary>
        /// Creates an empty collection. The other constructors chain here so _systemInfo is set
        /// before presets are built.
        /// </summary>
        internal PresetCollection(SystemInfo systemInfo)
        {
            _systemInfo = systemInfo;
        }

		internal PresetCollection(SystemInfo systemInfo, XmlElement node) :
            this(systemInfo)
		{
			// The ".//" path finds presets elements at any depth below node, not only direct
			// children.
			XmlNodeList presetNodes = node.SelectNodes(".//presets/preset");
            foreach (XmlElement presetNode in presetNodes)
            {
                Preset p = new Preset(_systemInfo, presetNode);
                // Presets are matched by full name. A later duplicate removes the earlier one from
                // the list and is appended at the end, so list order follows the last occurrence.
                if (_names.ContainsKey(p.FullName))
                {
                    _list.Remove(_names[p.FullName]);
                }
                _list.Add(p);
                // Both the full name and the short name map to the same preset, so _names can hold
                // more entries than _list. A later preset with the same short name takes over that
                // key.
                _names[p.FullName] = p;
                _names[p.Name] = p;
            }
		}

        internal PresetCollection(SystemInfo systemInfo, CameraInfo cameraInfo, RecorderInfo recorderInfo) :
            this(systemInfo)
        {
            // With no presets the collection stays empty.
            if (cameraInfo.PtzSettings.Presets != null)
            {
                foreach (PresetInfo presetNode in cameraInfo.PtzSettings.Presets)
                {
                    Preset p = new Preset(_systemInfo, presetNode, cameraInfo, recorderInfo);
                    if (_names.ContainsKey(p.FullName))
                    {
                        _list.Remove(_names[p.FullName]);
                    }
                    _list.Add(p);
                    _names[p.FullName] = p;
                    _names[p.Name] = p;
                }
            }
        }

		/// <summary>
		/// Index of a specific <see cref="Preset"/> object in the list
		/// </summary>
		/// <returns>-1 if the item to search for is not in the list.</returns>
		public int IndexOf(Preset item)
		{
			return _list.IndexOf (item);
		}

        #region IList<Preset> Members

        void IList<Preset>.Insert(int index, Preset item)
		{
			throw new System.NotSupportedException();
		}

		void IList<Preset>.RemoveAt(int index)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Default object for this collection class. Only getter is supported.
		/// </summary>
		public Preset this[int index]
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

        /// <summary>
        /// Get object based on name of preset
        /// </summary>
        public Preset this[string index]
        {
            get
            {
                // An unknown name throws KeyNotFoundException. Use Contains(string) to test first.
                return _names[index];
            }
        }

        #endregion

		#region ICollection<Preset> Members

		void ICollection<Preset>.Add(Preset item)
		{
			throw new System.NotSupportedException();
		}

		void ICollection<Preset>.Clear()
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Check whether a specific <see cref="Preset"/> object is in the collection.
		/// </summary>
		/// <param name="item">Item to look for, use equals comparison to match the objects.</param>
		public bool Contains(Preset item)
		{
			return _list.Contains (item);
		}

        /// <summary>
        /// Check Whether an object with a specific name (or Full name) is in the collection.
        /// </summary>
        /// <param name="item">Name or full name of Preset to look for.</param>
        public bool Contains(string item)
        {
            return _names.ContainsKey(item);
        }

		void ICollection<Preset>.CopyTo(Preset[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Number of entries in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		/// <summary>
		/// The collection is filled only by the constructors. All mutating members throw
		/// NotSupportedException.
		/// </summary>
		bool ICollection<Preset>.IsReadOnly
		{
			get { return true; }
		}

		bool ICollection<Preset>.Remove(Preset item)
		{
			throw new System.NotSupportedException();
		}

		#endregion

		#region IEnumerable<Preset> Members

		/// <summary>
		/// Get enumerator.
		/// </summary>
		public IEnumerator<Preset> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Get enumerator.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion
	}
}
