/*
 * Provides shared ownership of a value through a ReferenceObject count. Each StrongReference owns
 * one count: building from a value starts a new count at 1, building from a ReferenceObject or
 * through Clone adds one, and disposing releases one, which disposes the value when the last count
 * goes. WeakReference<T> holds the ReferenceObject without counting and yields a new
 * StrongReference only while the count is at least 1. StrongReference, Clone and Dispose check and
 * change the count under a lock on the ReferenceObject.
 */
namespace Evtero.Utils {
public class WeakReference<T> where T : class {
        private readonly ReferenceObject<T> _reference;

        public WeakReference(ReferenceObject<T> reference)
        {
            _reference = reference;
        }

        public StrongReference<T> StrongReference
        {
            get
            {
                lock (_reference)
                {
                    // The check and AddReference happen under one lock, so a concurrent Dispose
                    // cannot drop the count to 0 between them. Example: a count of 0 returns null,
                    // while a count of 2 gives a new handle and raises it to 3.
                    int count = _reference.Count;
                    if (count < 1)
                    {
                        return null;
                    }
                    return new StrongReference<T>(_reference);
                }
            }
        }
    }

    public static class StrongReference {
        public static StrongReference<T> Make<T>(T value) where T : class
        {
            // The returned handle owns a fresh count of 1.
            return new StrongReference<T>(value);
        }
    }

    public class StrongReference<T> : Disposable where T : class {
        private readonly ReferenceObject<T> _reference;

        public StrongReference(T value)
        {
            _reference = new ReferenceObject<T>(value);
        }

        public StrongReference(ReferenceObject<T> reference)
        {
            // The count is added before the field is stored, so reviving a count of 0 throws here
            // and no handle is created.
            reference.AddReference();
            _reference = reference;
        }

        public T Value
        {
            get
            {
                return _reference.Value;
            }
        }

        public StrongReference<T> Clone
        {
            get
            {
                lock (_reference)
                {
                    return new StrongReference<T>(_reference);
                }
            }
        }

        public WeakReference<T> WeakReference
        {
            get
            {
                // The weak view adds nothing to the count, so it does not keep the value alive by
                // itself.
                return new WeakReference<T>(_reference);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the count whatever the value of disposing, and the last release disposes
            // the shared value.
            lock (_reference)
            {
                _reference.Release();
            }
        }

        /// <summary>
        /// The true and false operators let a handle be tested directly in if and &amp;&amp;
        /// conditions, treating null as false, such as the null result from
        /// WeakReference.StrongReference.
        /// </summary>
        public static bool operator true(StrongReference<T> reference)
        {
            return reference != null;
        }
        public static bool operator false(StrongReference<T> reference)
        {
            return reference == null;
        }
    }
}
