using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

using VideoOS.Sdk.SystemInformation.ComInterfaces;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Contains a list of AudioDevice objects in a system.
    /// </summary>
    [Guid("089D9E28-5C54-450a-81D1-725A062FB6FF")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class AudioDeviceCollection : IAudioDeviceCollection, IList<AudioDevice>
    {
        #region Internal data
        /// <summary>
        /// Internal function only
        /// </summary>
        SystemInfo _systemInfo = null;
        /// <summary>
        /// A list of Audio Devices.
        /// </summary>
        private List<AudioDevice> _list = new List<AudioDevice>();
        /// <summary>
        /// Names of Audio Devices
        /// </summary>
        private Dictionary<string, AudioDevice> _names = new Dictionary<string, AudioDevice>();
        #endregion

        internal AudioDeviceCollection(SystemInfo systemInfo)
        {
            // A null systemInfo throws on the next line.
            _systemInfo = systemInfo;
            if (_systemInfo.ConfigurationInfo != null)
            { 
                // The configuration is read before any XML, so the XML constructor's entries
                // override these ones by Id.
                CreateAudioDeviceCollection();
            }
        }

        internal AudioDeviceCollection(SystemInfo systemInfo, XmlElement node)
            :this(systemInfo)
		{
            // The loop variable names come from the matrix monitor version, but this path selects
            // audiodevice elements at any depth under node.
            XmlNodeList list = node.SelectNodes(".//audiodevice");
            AudioDevice mm;
            foreach (XmlElement monitorNode in list)
            {
                mm = new AudioDevice(_systemInfo, monitorNode);
                // An entry whose Id is already present is removed from _list and the new one added
                // at the end, so each Id appears once.
                if (_names.ContainsKey(mm.Id))
                    _list.Remove(_names[mm.Id]);
                _list.Add(mm);
                _names[mm.Id] = mm;
                // Id, FullName and Name all map to one device. A name that is shared, or equal to
                // another device's id, resolves to whichever was written last.
                _names[mm.FullName] = mm;
                _names[mm.Name] = mm;
            }
		}

        internal void CreateAudioDeviceCollection()
        {
            AudioDevice device;
            // Devices are collected from the microphones of every recorder, in recorder order. A
            // recorder with no microphones adds nothing, and a null Microphones array throws.
            foreach (VideoOS.Common.Proxy.Server.RecorderInfo recorderInfo in _systemInfo.ConfigurationInfo.Recorders)
            {
                foreach (VideoOS.Common.Proxy.Server.MicrophoneInfo micInfo in recorderInfo.Microphones)
                {
                    // The recorder is passed with each microphone, so the same microphone on two
                    // recorders can produce different devices, provided AudioDevice derives the Id
                    // from both.
                    device = new AudioDevice(_systemInfo, micInfo, recorderInfo);
                    if (_names.ContainsKey(device.Id))
                        _list.Remove(_names[device.Id]);
                    _list.Add(device);
                    _names[device.Id] = device;
                    _names[device.FullName] = device;
                    _names[device.Name] = device;
                }
            }
        }
        #region IList<AudioDevice> Members

        /// <summary>
        /// Searches for the specified AudioDevice and returns the zero-based index of the first occurrence within the entire collection.
        /// </summary>
        /// <param name="item">The AudioDevice to locate in the collection. The value can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>The zero-based index of the first occurrence of AudioDevice within the entire collection, if found; otherwise, –1.</returns>
        public int IndexOf(AudioDevice item)
        {
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="index">-</param>
        /// <param name="item">-</param>
        void IList<AudioDevice>.Insert(int index, AudioDevice item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="index">-</param>
        void IList<AudioDevice>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a specific AudioDevice, given an index.
        /// </summary>
        public AudioDevice this[int index]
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
        /// Gets a specific AudioDevice, given a string value, the id of the audio device.
        /// </summary>
        public AudioDevice this[String index]
        {
            get
            {
                // Accepts an id, full name or name; an unknown key throws KeyNotFoundException.
                return _names[index];
            }
        }
        #endregion

        #region ICollection<AudioDevice> Members

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="item">-</param>
        void ICollection<AudioDevice>.Add(AudioDevice item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        void ICollection<AudioDevice>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether the AudioDevice is in the collection.
        /// </summary>
        /// <param name="item">The object to locate in the collection. The value can be null.</param>
        /// <returns>true if item is found in the collection; otherwise, false</returns>
        public bool Contains(AudioDevice item)
        {
            return _list.Contains(item);
        }

        /// <summary>
        /// Determines whether an AudioDevice is in the collection.
        /// </summary>
        /// <param name="item">The name or id of the audio device to locate in the collection. The value can be null.</param>
        /// <returns>true if item is found in the collection; otherwise, false</returns>
        public bool Contains(String item)
        {
            // A null argument throws ArgumentNullException from Dictionary.
            return _names.ContainsKey(item);
        }

        /// <summary>
        /// Copies the elements of the collection to an Array instance, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from the collection. The array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        void ICollection<AudioDevice>.CopyTo(AudioDevice[] array, int arrayIndex)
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
        bool ICollection<AudioDevice>.IsReadOnly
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
        bool ICollection<AudioDevice>.Remove(AudioDevice item)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IEnumerable<AudioDevice> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A System.Collections.Generic.IEnumerator{AudioDevice} that can be used to iterate through the collection.</returns>
        public IEnumerator<AudioDevice> GetEnumerator()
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
