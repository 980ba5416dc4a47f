/*
 * Implements an intrusive reference count that starts at 1 for the creator and calls the abstract
 * Dispose when Release brings it to 0. ReferenceObject<T> holds a value, disposes it at that point
 * if it is IDisposable, and refuses to hand the value out once the count is below 1. The counter
 * uses plain arithmetic, so callers sharing an instance across threads lock it themselves, as
 * StrongReference does.
 */
namespace Evtero.Utils {
    public abstract class ReferenceCount {
        private int _referenceCount;

        protected ReferenceCount()
        {
            _referenceCount = 1;
        }

        protected abstract void Dispose();

        public int Count
        {
            get
            {
                return _referenceCount;
            }
        }

        public void AddReference()
        {
            _referenceCount++;
            // After the increment, a value under 2 means the count was 0 or less. Example: a count
            // of 0 becomes 1 and throws, while a count of 1 becomes 2 and passes.
            if (_referenceCount < 2)
            {
                throw new System.InvalidOperationException("addreference on reference == 0");
            }
        }

        public void Release()
        {
            // Dispose runs on the step to 0, and a further Release reaches -1 and throws without
            // disposing again.
            _referenceCount--;
            if (_referenceCount == 0)
            {
                Dispose();
            }
            if (_referenceCount < 0)
            {
                throw new System.InvalidOperationException("release on reference == 0");
            }
        }
    }

    public class ReferenceObject<T> : ReferenceCount where T : class {
        private readonly T _value;

        public ReferenceObject(T value)
        {
            _value = value;
        }

        protected override void Dispose()
        {
            System.IDisposable disposable = _value as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        public T Value
        {
            get
            {
                if (Count < 1)
                {
                    throw new System.InvalidOperationException("get value on reference < 1");
                }
                return _value;
            }
        }
    }
}
