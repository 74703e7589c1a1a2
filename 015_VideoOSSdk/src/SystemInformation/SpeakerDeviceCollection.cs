using System.Collections.Generic;
using System.Xml;

namespace VideoOS.Sdk.SystemInformation
{
	/// <summary>
	/// Represents a collection of SpeakerDevice instances.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("E81FA55B-CA4A-4e14-AF8F-55C65B13C300")]
	public class SpeakerDeviceCollection : ComInterfaces.ISpeakerDeviceCollection, IList<SpeakerDevice>, ICollection<SpeakerDevice>, IEnumerable<SpeakerDevice>, System.Collections.IEnumerable
	{
		/// <summary>
		/// Held so devices built from either source can reach the shared server information.
		/// </summary>
		private SystemInfo _systemInfo;
		private List<SpeakerDevice> _list = new List<SpeakerDevice>();
		/// <summary>
		/// Lookup by Id, FullName and Name all point to the same device, so one device takes up to
		/// three keys here but only one slot in _list. A key shared by two devices ends up pointing
		/// at the later one.
		/// </summary>
		private Dictionary<string, SpeakerDevice> _names = new Dictionary<string, SpeakerDevice>();

		/// <summary>
		/// Devices come only from the recorders in the configuration. Without configuration
		/// information the collection starts empty.
		/// </summary>
		internal SpeakerDeviceCollection(SystemInfo systemInfo)
		{
			_systemInfo = systemInfo;
			if (_systemInfo.ConfigurationInfo != null)
			{
				CreateSpeakerDeviceCollection();
			}
		}

		/// <summary>
		/// Chains to the configuration constructor first, so an XML device with the same Id
		/// replaces the configured one. The replacement goes to the end of the list rather than
		/// into the old position.
		/// </summary>
		internal SpeakerDeviceCollection(SystemInfo systemInfo, XmlElement node)
			: this(systemInfo)
		{
			XmlNodeList list = node.SelectNodes(".//speakerdevice");

			foreach (XmlElement datasource in list)
			{
				SpeakerDevice device = new SpeakerDevice(_systemInfo, datasource);
				// The old device is removed from the list by Id only. Its FullName and Name keys
				// stay until they are overwritten, so a renamed device can still be found under
				// its old name.
				if (_names.ContainsKey(device.Id))
					_list.Remove(_names[device.Id]);

				_list.Add(device);
				_names[device.Id] = device;
				// Dictionary keys use the default case-sensitive comparison, and a null FullName
				// or Name throws here.
				_names[device.FullName] = device;
				_names[device.Name] = device;
			}
		}

		internal void CreateSpeakerDeviceCollection()
		{
			SpeakerDevice device;
			foreach (VideoOS.Common.Proxy.Server.RecorderInfo recorder in _systemInfo.ConfigurationInfo.Recorders)
			{
				foreach (VideoOS.Common.Proxy.Server.SpeakerInfo speaker in recorder.Speakers)
				{
					device = new SpeakerDevice(_systemInfo, speaker, recorder);
					// If two recorders report the same speaker Id, only the last one is kept, and
					// it sits at the end of the list.
					if (_names.ContainsKey(device.Id))
					{
						_list.Remove(_names[device.Id]);
					}
					_list.Add(device);
					_names[device.Id] = device;
					_names[device.FullName] = device;
					_names[device.Name] = device;
				}
			}
		}

		#region IList<SpeakerDevice> Members

		/// <summary>
		/// Searches for the specified object and returns the zero-based index of the first occurrence within the collection
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public int IndexOf(SpeakerDevice item)
		{
			return _list.IndexOf(item);
		}

		/// <summary>
		/// Not supported
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		void System.Collections.Generic.IList<SpeakerDevice>.Insert(int index, SpeakerDevice item)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Not supported
		/// </summary>
		/// <param name="index"></param>
		void System.Collections.Generic.IList<SpeakerDevice>.RemoveAt(int index)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Gets an element of the collection
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public SpeakerDevice this[int index]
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
		/// Gets an element of the collection
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public SpeakerDevice this[string index]
		{
			get
			{
				// Throws KeyNotFoundException for an unknown key. Call Contains(string) first when
				// the key may be absent.
				return _names[index];
			}
		}

		#endregion

		#region ICollection<SpeakerDevice> Members

		/// <summary>
		/// Not supported
		/// </summary>
		/// <param name="item"></param>
		void System.Collections.Generic.ICollection<SpeakerDevice>.Add(SpeakerDevice item)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Not supported
		/// </summary>
		void System.Collections.Generic.ICollection<SpeakerDevice>.Clear()
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Determines if the collection contains a given element
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Contains(SpeakerDevice item)
		{
			return _list.Contains(item);
		}

		/// <summary>
		/// Determines if the collection contains element with a given key (name)
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Contains(string item)
		{
			// Matches the Id, FullName or Name key.
			return _names.ContainsKey(item);
		}

		/// <summary>
		/// Copies the elements of the <see cref="T:System.Collections.Generic.ICollection`1"></see> to an <see cref="T:System.Array"></see>, starting at a particular <see cref="T:System.Array"></see> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="T:System.Array"></see> that is the destination of the elements copied from <see cref="T:System.Collections.Generic.ICollection`1"></see>. The <see cref="T:System.Array"></see> must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		void System.Collections.Generic.ICollection<SpeakerDevice>.CopyTo(SpeakerDevice[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Gets the number of elements contained in the collection.
		/// </summary>
		/// <value></value>
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only.
		/// </summary>
		/// <value></value>
		bool System.Collections.Generic.ICollection<SpeakerDevice>.IsReadOnly
		{
			get
			{
				// Every mutating member throws NotSupportedException, and the contents are fixed
				// when the collection is constructed.
				return true;
			}
		}

		/// <summary>
		/// Not supported
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		bool System.Collections.Generic.ICollection<SpeakerDevice>.Remove(SpeakerDevice item)
		{
			throw new System.NotSupportedException();
		}

		#endregion

		#region IEnumerable<SpeakerDevice> Members

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.IEnumerator<SpeakerDevice> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion
	}
}
