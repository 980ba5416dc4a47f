/*
 * Keeps a set of unique items and hands out a cached array snapshot that is rebuilt lazily. Add
 * and Remove mark the snapshot dirty only when they change the set, so reads between changes
 * return the same array instance.
 */
namespace Evtero.Utils {
    public class SetArray<T> : IArrayHolder<T> {
        private readonly System.Collections.Generic.HashSet<T> _hash = new System.Collections.Generic.HashSet<T>();
        private bool _dirty;
        private T[] _entities = new T[0];
        
        public T[] Array {
            get {
                // A new array is built rather than the old one refilled, so arrays returned
                // earlier keep their contents, and the order follows HashSet enumeration.
                if (_dirty) {
                    _entities = new T[_hash.Count];
                    _hash.CopyTo(_entities);
                    _dirty = false;
                }
                return _entities;
            }
        }

        public bool Add(T entity) {
            bool retValue = _hash.Add(entity);
            _dirty |= retValue;
            return retValue;
        }

        public bool Remove(T entity) {
            bool retValue = _hash.Remove(entity);
            _dirty |= retValue;
            return retValue;
        }

        public void Clear() {
            _hash.Clear();
            // Marks dirty even when the set was already empty, which forces one fresh empty array
            // on the next read.
            _dirty = true;
        }
    }
}
