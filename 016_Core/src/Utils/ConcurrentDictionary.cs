/*
 * Wraps a Dictionary with one private lock so each member runs as a single step with respect to
 * the others. Members returning collections copy them to arrays under the lock, so callers can
 * enumerate them while other threads change the dictionary. Sequences of calls, such as
 * ContainsKey followed by the indexer, are not atomic together; TryAdd, TryGetValue and TryRemove
 * do check and action in one locked step for that reason.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core.Utils
{
    public class ConcurrentDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _dictionary;
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Default capacity is 10; a null comparer makes Dictionary use the default equality
        /// comparer for TKey.
        /// </summary>
        public ConcurrentDictionary()
            : this(10, null)
        {
        }

        public ConcurrentDictionary(IEqualityComparer<TKey> comparer)
            : this(10, comparer)
        {
        }

        public ConcurrentDictionary(int capacity)
            : this(capacity, null)
        {
        }

        public ConcurrentDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            _dictionary = new Dictionary<TKey, TValue>(capacity, comparer);
        }

        public int Count
        {
            get
            {
                int result;
                lock (_syncRoot)
                {
                    // Read under the lock so it never observes a half-finished add or remove.
                    result = _dictionary.Count;
                }
                return result;
            }
        }

        public bool IsEmpty
        {
            get
            {
                bool result;
                lock (_syncRoot)
                {
                    result = _dictionary.Count == 0;
                }
                return result;
            }
        }

        public ICollection<TKey> Keys
        {
            get
            {
                ICollection<TKey> result;
                lock (_syncRoot)
                {
                    // Snapshot copy: later additions or removals do not appear in the returned
                    // collection.
                    result = _dictionary.Keys.ToArray();
                }
                return result;
            }
        }

        public ICollection<TValue> Values
        {
            get
            {
                ICollection<TValue> result;
                lock (_syncRoot)
                {
                    result = _dictionary.Values.ToArray();
                }
                return result;
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                TValue result;
                lock (_syncRoot)
                {
                    // Throws KeyNotFoundException for a missing key; use TryGetValue when absence
                    // is expected.
                    result = _dictionary[key];
                }
                return result;
            }

            set
            {
                lock (_syncRoot)
                {
                    // Adds the key or overwrites its existing value.
                    _dictionary[key] = value;
                }
            }
        }

        public void Clear()
        {
            lock (_syncRoot)
            {
                _dictionary.Clear();
            }
        }

        public bool ContainsKey(TKey key)
        {
            bool result;
            lock (_syncRoot)
            {
                result = _dictionary.ContainsKey(key);
            }
            return result;
        }

        public KeyValuePair<TKey, TValue>[] ToArray()
        {
            KeyValuePair<TKey, TValue>[] result;
            lock (_syncRoot)
            {
                result = _dictionary.ToArray();
            }
            return result;
        }

        public bool TryAdd(TKey key, TValue value)
        {
            bool result;
            lock (_syncRoot)
            {
                // On a duplicate key it returns false and keeps the existing value instead of
                // throwing.
                result = !_dictionary.ContainsKey(key);
                if (result)
                {
                    _dictionary.Add(key, value);
                }
            }
            return result;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            bool result;
            lock (_syncRoot)
            {
                result = _dictionary.TryGetValue(key, out value);
            }
            return result;
        }

        public bool TryRemove(TKey key, out TValue value)
        {
            bool result;
            lock (_syncRoot)
            {
                // Lookup and removal share one lock, so two threads removing the same key get true
                // only once; on false, value is default(TValue).
                result = _dictionary.TryGetValue(key, out value);
                if (result)
                {
                    _dictionary.Remove(key);
                }
            }
            return result;
        }
    }
}
