/*
 * Wraps one value of type T so that every read and write through Value takes the same private
 * lock. A reader therefore gets either the old or the new value, never a partial one, even for
 * large structs.
 */
namespace VMSAdapterPlugin
{
    internal class AtomicValue<T>
    {
        private object m_lock;
        private T m_value;

        public AtomicValue()
        {
            m_lock = new object();
        }

        public AtomicValue(T value)
        {
            m_lock = new object();
            m_value = value;
        }

        public T Value
        {
            get
            {
                // The field is copied into a local inside the lock and returned after release, so
                // the lock does not cover what the caller later does with it.
                T ret;
                var lockObj = m_lock;

                lock (lockObj)
                {
                    ret = m_value;
                }
                return ret;
            }
            set
            {
                var lockObj = m_lock;

                lock (lockObj)
                {
                    m_value = value;
                }
            }
        }
    }
}
