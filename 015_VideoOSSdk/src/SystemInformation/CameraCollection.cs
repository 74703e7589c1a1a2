/*
 * Builds a read-only collection of Camera objects when it is constructed, from the recorders in a
 * SystemInfo's ConfigurationInfo, from camera elements in XML, or from one RecorderInfo. Each
 * camera goes into a list and is also indexed in one dictionary under its Id, FullName and Name.
 * Reads go to the list or the dictionary, and every member that would change the collection throws
 * NotSupportedException.
 */
using System.Xml;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Collection class containing all cameras for a server.
    /// </summary>
    [Guid("E730F167-6555-4138-ADAC-AA8AD04687F3"),
     ComVisible(true),
     ClassInterface(ClassInterfaceType.None)]
    public class CameraCollection : ComInterfaces.ICameraCollection, IList<Camera>
    {
        private SystemInfo _systemInfo;
        private List<Camera> _list = new List<Camera>();
        /// <summary>
        /// One dictionary holds all three key kinds, so a camera whose Name equals another camera's
        /// Id or FullName overwrites that entry.
        /// </summary>
        private Dictionary<string, Camera> _names = new Dictionary<string, Camera>();

        internal CameraCollection(SystemInfo systemInfo)
        {
            _systemInfo = systemInfo;
            // With a null systemInfo or no ConfigurationInfo the collection stays empty, as it
            // does for the empty collections SystemInfo creates in its default constructor.
            if (_systemInfo != null && _systemInfo.ConfigurationInfo != null)
                CreateCameraCollection();
        }
        /// <summary>
        /// Chains to the first constructor, so any cameras from ConfigurationInfo are loaded before
        /// the XML cameras, and an XML camera with the same Id replaces the earlier one.
        /// </summary>
        internal CameraCollection(SystemInfo systemInfo, XmlElement node)
            : this(systemInfo)
        {
            // ".//camera" matches camera elements at any depth below node, not only direct
            // children.
            foreach (XmlElement childNode in node.SelectNodes(".//camera"))
            {
                Camera camera = new Camera(systemInfo, childNode);
                // If an Id is already a key, the camera stored under it leaves the list first. For
                // example, two cameras with Id "A" leave Count at 1, holding the second camera.
                if (_names.ContainsKey(camera.Id))
                    _list.Remove(_names[camera.Id]);

                _list.Add(camera);
                _names[camera.Id] = camera;
                _names[camera.FullName] = camera;
                _names[camera.Name] = camera;
            }
        }
        internal void CreateCameraCollection()
        {
            foreach (RecorderInfo recorderinfo in _systemInfo.ConfigurationInfo.Recorders)
            {
                foreach (CameraInfo camerainfo in recorderinfo.Cameras)
                {
                    Camera camera = new Camera(_systemInfo, camerainfo, recorderinfo);
                    if (_names.ContainsKey(camera.Id))
                        _list.Remove(_names[camera.Id]);

                    _list.Add(camera);
                    _names[camera.Id] = camera;
                    _names[camera.FullName] = camera;
                    _names[camera.Name] = camera;
                }
            }
        }
        /// <summary>
        /// Does not chain to the first constructor, so only this recorder's cameras are loaded and
        /// _systemInfo is left unset.
        /// </summary>
        internal CameraCollection(SystemInfo systemInfo, RecorderInfo recorderInfo)
        {
            foreach (CameraInfo camerainfo in recorderInfo.Cameras)
            {
                Camera camera = new Camera(systemInfo, camerainfo, recorderInfo);
                if (_names.ContainsKey(camera.Id))
                    _list.Remove(_names[camera.Id]);

                _list.Add(camera);
                _names[camera.Id] = camera;
                _names[camera.FullName] = camera;
                _names[camera.Name] = camera;
            }
        }
        #region IList<Camera> Members

        public int IndexOf(Camera item)
        {
            return _list.IndexOf(item);
        }

        void IList<Camera>.Insert(int index, Camera item)
        {
            throw new System.NotSupportedException();
        }

        [IndexerName("camera")]
        public Camera this[int index]
        {
            get { return _list[index]; }
            set { throw new System.NotSupportedException(); }
        }
        /// <summary>
        /// An unknown key throws KeyNotFoundException; Contains(string) checks the key first.
        /// </summary>
        [IndexerName("camera")]
        public Camera this[string index]
        {
            get { return _names[index]; }
        }

        #endregion

        #region IList<Camera> Members

        void IList<Camera>.RemoveAt(int index)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region ICollection<Camera> Members

        void ICollection<Camera>.Add(Camera item)
        {
            throw new System.NotSupportedException();
        }

        void ICollection<Camera>.Clear()
        {
            throw new System.NotSupportedException();
        }

        public bool Contains(Camera item)
        {
            return _list.Contains(item);
        }
        /// <summary>
        /// True if the key matches any camera's Id, FullName or Name.
        /// </summary>
        public bool Contains(string item)
        {
            return _names.ContainsKey(item);
        }

        void ICollection<Camera>.CopyTo(Camera[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        #endregion

        #region ICollection Members
        /// <summary>
        /// Counts list entries, so it is not the dictionary size, which can be up to three times
        /// larger.
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }

        #endregion

        #region ICollection<Camera> Members


        bool ICollection<Camera>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<Camera>.Remove(Camera item)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumeration is hidden from COM; COM clients use Count and the integer indexer instead.
        /// </summary>
        [ComVisible(false)]
        public IEnumerator<Camera> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        [ComVisible(false)]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
    }
}
