/*
 * Keeps a side table of reference counts for any IDisposable and disposes an object when releases
 * bring its count back to zero. The table is a ConditionalWeakTable, so an entry does not keep its
 * object alive, and every access locks the table. Reference and ReferenceGroup are disposable
 * handles that add one reference when built and release it on Dispose. DisposableSource turns an
 * Action into an IDisposable.
 */
namespace Evtero.Utils {
    class RefCount {
        public int ReferenceCount;
    }

    public static class DisposableExtension {
        /// <summary>
        /// Entries are keyed by object identity and vanish with their key, so an object that was
        /// never counted reads as zero.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<System.IDisposable, RefCount> RefCounts = new System.Runtime.CompilerServices.ConditionalWeakTable<System.IDisposable, RefCount>();

        public static int ReferenceCount(this System.IDisposable disposable)
        {
            // A null object and an untracked object both give 0, and reading does not create an
            // entry.
            int refCount = 0;
            if (disposable != null)
            {
                lock (RefCounts)
                {
                    RefCount count;
                    RefCounts.TryGetValue(disposable, out count);
                    if (count != null)
                    {
                        refCount = count.ReferenceCount;
                    }
                }
            }
            return refCount;
        }

        public static void AddReference(this System.IDisposable disposable)
        {
            if (disposable != null)
            {
                lock (RefCounts)
                {
                    // GetOrCreateValue starts a new entry at 0, so the first AddReference leaves
                    // the count at 1.
                    RefCount count = RefCounts.GetOrCreateValue(disposable);
                    count.ReferenceCount++;
                }
            }
        }

        public static void Release(this System.IDisposable disposable)
        {
            if (disposable != null)
            {
                lock (RefCounts)
                {
                    // Example: one AddReference then one Release takes the count from 1 to 0 and
                    // disposes. Releasing an object that was never counted creates an entry at 0
                    // and drops it to -1, so that object is disposed at once.
                    RefCount count = RefCounts.GetOrCreateValue(disposable);
                    count.ReferenceCount--;
                    if (count.ReferenceCount <= 0)
                    {
                        // The entry is removed before Dispose, so a later AddReference on the same
                        // object starts again from zero.
                        RefCounts.Remove(disposable);
                        // Dispose runs while the table lock is held, so other threads touching any
                        // count wait until it returns.
                        disposable.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Disposing the returned handle releases the one reference taken here.
        /// </summary>
        public static System.IDisposable KeepReferences(this System.IDisposable obj)
        {
            return new Reference<System.IDisposable>(obj);
        }

        /// <summary>
        /// Counts each object once now and releases each one when the returned group is disposed.
        /// </summary>
        public static System.IDisposable KeepReferences(params System.IDisposable[] objects)
        {
            return new ReferenceGroup(objects);
        }
    }

    public sealed class Reference<T> : System.IDisposable where T : class, System.IDisposable {
        private T _value;

        public Reference()
        {
        }

        public Reference(T value)
        {
            _value = value;
            _value.AddReference();
        }

        public void ReAssign(T obj)
        {
            // The old value is released first, so with a count of 1 it is disposed here even when
            // obj is the same object.
            _value.Release();
            _value = obj;
            _value.AddReference();
        }

        public T Value
        {
            get
            {
                return _value;
            }
        }

        public void Dispose()
        {
            _value.Release();
            // Clears the field so the handle no longer exposes the released object.
            _value = default(T);
        }
    }

    public sealed class ReferenceGroup : System.IDisposable {
        /// <summary>
        /// The sequence is stored as given and enumerated twice, on construction and on Dispose, so
        /// it must yield the same items both times.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<System.IDisposable> _objects;

        public ReferenceGroup(System.Collections.Generic.IEnumerable<System.IDisposable> objects)
        {
            _objects = objects;
            foreach (System.IDisposable obj in _objects)
            {
                obj.AddReference();
            }
        }
        public void Dispose()
        {
            foreach (System.IDisposable obj in _objects)
            {
                obj.Release();
            }
        }
    }

    public sealed class DisposableSource : System.IDisposable {
        private readonly System.Action _action;

        /// <summary>
        /// The action is checked up front, so Dispose never meets a null delegate, and it runs
        /// again on every Dispose call.
        /// </summary>
        public DisposableSource(System.Action action)
        {
            if (action == null)
            {
                throw new System.ArgumentNullException("action");
            }
            _action = action;
        }

        public void Dispose()
        {
            _action.Invoke();
        }
    }
}
