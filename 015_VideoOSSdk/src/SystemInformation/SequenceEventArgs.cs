/*
 * Event data that carries a SequenceCollection, set once by internal code and exposed read-only to
 * handlers.
 */
using System;

namespace VideoOS.Sdk.SystemInformation
{
    public class SequenceEventArgs : EventArgs
    {
        private SequenceCollection _collection;

        /// <summary>
        /// Kept private so outside code cannot create these args without a collection.
        /// </summary>
        private SequenceEventArgs()
        {

        }

        internal SequenceEventArgs(SequenceCollection collection)
        {
            this._collection = collection;
        }

        public SequenceCollection collection
        {
            get
            {
                return _collection;
            }
        }

    }
}
