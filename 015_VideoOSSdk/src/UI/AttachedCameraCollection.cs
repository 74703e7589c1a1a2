using System;
using System.Collections.Generic;
using System.Collections;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.UI
{
    /// <summary>
    /// Collection of cameras that are used by a Matrix Element
    /// </summary>
    public class AttachedCameraCollection : ICollection<Camera>
    {
        /// <summary>
        /// Duplicates and null are allowed; Add does not check for them.
        /// </summary>
        private List<Camera> _cameras = new List<Camera>();

        /// <summary>
        /// Camera list item events arguments
        /// </summary>
        public class CameraListItemEventArgs : EventArgs
        {
            private Camera _camera;

            internal CameraListItemEventArgs(Camera camera)
            {
                _camera = camera;
            }

            /// <summary>
            /// Gets the camera object.
            /// </summary>
            public Camera Camera {get { return _camera;}}
        }

        /// <summary>
        /// Adds an item to the AttachedCameraCollection
        /// </summary>
        /// <param name="item">The object to add to the collection.</param>
        public void Add(Camera item)
        {
            // The camera is stored before the event fires, so ItemAdded handlers already see it in
            // the collection.
            _cameras.Add(item);
            OnItemAdded(item);
        }

        /// <summary>
        /// Event raised when an item is added to the collection.
        /// </summary>
        public event EventHandler<CameraListItemEventArgs> ItemAdded;

        /// <summary>
        /// Raises the ItemAdded event.
        /// </summary>
        /// <param name="item">The camera object that was added to the collection.</param>
        protected virtual void OnItemAdded(Camera item)
        {
            // Handlers are read from the field at the moment of the null check; an unsubscribe on
            // another thread between the check and the call could leave a null delegate.
            if (ItemAdded != null)
                ItemAdded(this, new CameraListItemEventArgs(item));
        }

        /// <summary>
        /// Event raised when an item is removed from the collection.
        /// </summary>
        public event EventHandler<CameraListItemEventArgs> ItemRemoved;

        /// <summary>
        /// Raises the ItemRemoved event.
        /// </summary>
        /// <param name="item">The camera object that was removed from the collection.</param>
        protected virtual void OnItemRemoved(Camera item)
        {
            if (ItemRemoved != null)
                ItemRemoved(this, new CameraListItemEventArgs(item));
        }

        /// <summary>
        /// Removes all items from the AttachedCameraCollection.
        /// </summary>
        public void Clear()
        {
            // The loop removes items one at a time through Remove, so ItemRemoved fires for each
            // camera. Clearing the list directly would skip those notifications.
            while (_cameras.Count > 0)
            {
                // Removing the first item each time ends once the list is empty. A handler that
                // adds a camera during removal keeps the loop running.
                Remove(_cameras[0]);
            }
        }

        #region ICollection<Camera> Members

        /// <summary>
        /// Determines whether the AttachedCameraCollection contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the AttachedCameraCollection.</param>
        /// <returns>true if item is found in the AttachedCameraCollection; otherwise, false.</returns>
        public bool Contains(Camera item)
        {
            return _cameras.Contains(item);
        }

        void ICollection<Camera>.CopyTo(Camera[] array, int arrayIndex)
        {
            _cameras.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the AttachedCameraCollection.
        /// </summary>
        /// <param name="item">The object to remove from the AttachedCameraCollection.</param>
        /// <returns>true if item was successfully removed from the AttachedCameraCollection; otherwise, false</returns>
        public bool Remove(Camera item)
        {
            // The event is raised only when something was actually removed, and only the first
            // matching occurrence is removed.
            if (_cameras.Remove(item))
            {
                OnItemRemoved(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the number of elements contained in the AttachedCameraCollection.
        /// </summary>
        public int Count
        {
            get { return _cameras.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the AttachedCameraCollection is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            // Unlike the system collections, this one can be changed by callers, and changes are
            // reported through ItemAdded and ItemRemoved.
            get { return false; }
        }

        #endregion

        #region IEnumerable<Camera> Members

        /// <summary>
        /// Gets an enumerator for iterating the collection.
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        IEnumerator<Camera> IEnumerable<Camera>.GetEnumerator()
        {
            return _cameras.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Gets an IEnumerator for iterating the collection.
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            // The public GetEnumerator is the non-generic one, so foreach over this type yields
            // object unless the variable is typed as IEnumerable<Camera>.
            return _cameras.GetEnumerator();
        }
        #endregion
    }
}
