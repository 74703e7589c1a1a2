using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VideoOS.Sdk.SystemInformation.ComInterfaces;

namespace VideoOS.Sdk.SystemInformation
{
    #region  Internal Classes

    /// <summary>
    /// Contains a list of Sequence objects. Used for holding information about sequences (from database).
    /// </summary>
    [Guid("0C9309C9-B805-45e3-BB26-65FBDF38808C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SequenceCollection: ISequenceCollection, IList<Sequence>
    {
        /// <summary>
        /// Internal function only. A list of sequences.
        /// </summary>
        private List<Sequence> _list = new List<Sequence>();

        /// <summary>
        /// Create collection based on a list of VMS sequence entries (from webservice).
        /// </summary>
        /// <param name="Sequences">A sequence of VMS sequence entries.</param>
        internal void CreateSequenceCollection(VideoOS.Sdk.SystemInformation.RecorderServices.SequenceEntry[] Sequences)
        {
            // Each call appends to the existing list, so calling this twice on one collection
            // keeps the earlier sequences and adds the new ones after them.
            Sequence sequenceInfo;
            // A null array throws here, and an empty array leaves the collection unchanged;
            // entries keep the order in which the webservice returned them.
            foreach (VideoOS.Sdk.SystemInformation.RecorderServices.SequenceEntry sequent  in Sequences)
            {
                // The Sequence constructor turns any UTC times into local time, so callers always
                // see local times whatever kind the webservice sent.
                sequenceInfo = new Sequence(sequent.TimeBegin, sequent.TimeTrigged, sequent.TimeEnd);
                _list.Add(sequenceInfo);
            }
        }
        #region IList<Sequence> Members

        /// <summary>
        /// Searches for the specified Sequence and returns the zero-based index of the first occurrence within the entire collection.
        /// </summary>
        /// <param name="item">The Sequence to locate in the collection. The value can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>The zero-based index of the first occurrence of Sequence within the entire collection, if found; otherwise, –1.</returns>
        public int IndexOf(Sequence item)
        {
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="index">-</param>
        /// <param name="item">-</param>
        void IList<Sequence>.Insert(int index, Sequence item)
        {
            // The collection is read-only to callers; it is filled only through the internal
            // CreateSequenceCollection, so every IList mutator throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="index">-</param>
        void IList<Sequence>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a specific Sequence, given an index.
        /// </summary>
        public Sequence this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                // The indexer setter exists only to satisfy IList; assigning through it always
                // throws.
                throw new NotSupportedException();
            }
        }
        #endregion

        #region ICollection<Sequence> Members

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="item">-</param>
        void ICollection<Sequence>.Add(Sequence item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        void ICollection<Sequence>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether the Sequence is in the collection.
        /// </summary>
        /// <param name="item">The object to locate in the collection. The value can be null.</param>
        /// <returns>true if item is found in the collection; otherwise, false</returns>
        public bool Contains(Sequence item)
        {
            return _list.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the collection to an Array instance, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from the collection. The array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        void ICollection<Sequence>.CopyTo(Sequence[] array, int arrayIndex)
        {
            // Throws if the array is too small to hold Count items starting at arrayIndex, the
            // same as List.CopyTo.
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
        bool ICollection<Sequence>.IsReadOnly
        {
            get
            {
                // This matches the mutators that throw, so generic code that checks IsReadOnly
                // first will not try to modify the collection.
                return true;
            }
        }

        /// <summary>
        /// Not implemented for this class.
        /// </summary>
        /// <param name="item">-</param>
        bool ICollection<Sequence>.Remove(Sequence item)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IEnumerable<Sequence> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A System.Collections.Generic.IEnumerator{Sequence} that can be used to iterate through the collection.</returns>
        public IEnumerator<Sequence> GetEnumerator()
        {
            // The enumerator is taken from the internal list, so calling CreateSequenceCollection
            // while a caller is enumerating makes the next MoveNext throw.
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
    #endregion
}
