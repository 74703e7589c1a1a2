/*
 * Observable list of cameras that refuses duplicates. Each camera is keyed by its VmsId and
 * SourceStreamInfo joined with an underscore, and a dictionary of those keys is kept beside the
 * list, so a lookup by key needs no scan. The hiding Add, Remove and Clear update the dictionary
 * and the list together. The bulk Add and Remove simply call them once per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// Collection of VmsCamera objects
    /// </summary>
    public class VmsCameraCollection : ObservableCollection<IVmsCamera>
    {        
        #region fields

        private readonly Dictionary<string, IVmsCamera> _idCameraMapping = new Dictionary<string, IVmsCamera>();

        #endregion

        #region public implementation

        /// <summary>
        /// A camera whose key is already present is silently ignored. Add, Remove and Clear hide
        /// the base methods rather than override them, so calls made through an
        /// ObservableCollection or interface reference reach the base methods and bypass the
        /// dictionary.
        /// </summary>
        public new void Add(IVmsCamera camera)
        {            
            if (!_idCameraMapping.ContainsKey(camera.VmsId.ToString() + "_" + camera.SourceStreamInfo))
            {
                _idCameraMapping.Add(camera.VmsId.ToString() + "_" + camera.SourceStreamInfo, camera);
                base.Add(camera);
            }            
        }

        /// <summary>
        /// id must be the composite key, VmsId.ToString() + "_" + SourceStreamInfo; an unknown key
        /// returns null instead of throwing.
        /// </summary>
        public IVmsCamera this[string id] 
        {
            get
            {
                if (_idCameraMapping.ContainsKey(id))
                {
                    return _idCameraMapping[id];
                }
                return null;
            }
        }

        /// <summary>
        /// Removes the dictionary entry first and then the list item equal to camera. A camera
        /// whose key is absent is left untouched.
        /// </summary>
        public new void Remove(IVmsCamera camera)
        {
            if (_idCameraMapping.ContainsKey(camera.VmsId.ToString() + "_" + camera.SourceStreamInfo))
            {
                _idCameraMapping.Remove(camera.VmsId.ToString() + "_" + camera.SourceStreamInfo);
                base.Remove(camera);
            }            
        }

        public new void Clear()
        {
            _idCameraMapping.Clear();
            base.Clear();
        }
        #endregion

        public void Remove(IEnumerable<IVmsCamera> itemsToRemove)
        {
            foreach (var item in itemsToRemove)
            {
                Remove(item);
            }
        }

        public void Add(IEnumerable<IVmsCamera> itemsToAdd)
        {
            foreach (var item in itemsToAdd)
            {
                Add(item);
            }
        }
    }
}
