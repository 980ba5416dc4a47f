/*
 * Reuses objects through a queue and creates new ones with the factory when the queue is empty; it
 * has no locking of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Utils
{
    public class ObjectPool<T> : IDisposable
    {
        private readonly Func<T> _factory;
        private readonly Queue<T> _queue;

        public ObjectPool(Func<T> factory, int initialCapacity)
        {
            _factory = factory;
            _queue = new Queue<T>(initialCapacity);
            // Pre-fills initialCapacity objects; with 0, nothing is created until TakeOne.
            for (int i = 0; i < initialCapacity; i++)
            {
                _queue.Enqueue(_factory());
            }
        }

        public T TakeOne()
        {
            if (_queue.Count > 0)
            {
                return _queue.Dequeue();
            }

            return _factory();
        }

        public void Return(T obj)
        {
            _queue.Enqueue(obj);
        }


        public void Dispose()
        {
            // Only objects currently in the queue are disposed; objects that were taken and not
            // returned are left to their holders.
            foreach (var disposable in _queue.OfType<IDisposable>())
            {
                disposable.Dispose();
            }
        }
    }
}
