/*
 * Keeps reusable objects in a queue guarded by a lock: TakeOne hands out a queued object or makes
 * a new one, and Return puts an object back. There is no upper bound, so every returned object is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Utils
{
    public class ThreadSafeObjectPool<T> : IDisposable
    {
        private readonly Func<T> _factory;
        private readonly Queue<T> _queue;

        public ThreadSafeObjectPool(Func<T> factory, int initialCapacity)
        {
            _factory = factory;
            _queue = new Queue<T>(initialCapacity);
            // The factory runs initialCapacity times here, e.g. twice for the stream buffer pool.
            for (var i = 0; i < initialCapacity; i++)
            {
                _queue.Enqueue(_factory());
            }
        }

        public T TakeOne()
        {
            lock (_queue)
            {
                if (_queue.Count > 0)
                {
                    return _queue.Dequeue();
                }
            }
            // When the queue is empty a new object is created, outside the lock.
            return _factory();
        }

        public void Return(T obj)
        {
            lock (_queue)
            {
                _queue.Enqueue(obj);
            }
        }

        /// <summary>
        /// Only objects currently queued are disposed; ones still taken out are not, and the queue
        /// itself is not emptied.
        /// </summary>
        public void Dispose()
        {
            lock (_queue)
            {
                foreach (var disposableObject in _queue.OfType<IDisposable>())
                {
                    disposableObject.Dispose();
                }
            }
        }
    }
}
