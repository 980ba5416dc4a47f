/*
 * Groups IDisposable objects under an owner key so they can all be disposed together. The lists
 * live in a ConditionalWeakTable keyed by the owner, so registering objects does not keep the
 * owner alive. DisposeAndRemove disposes the key's objects in the order they were added and then
 * forgets the key.
 */
namespace Evtero.Utils {
    public class DisposeCollector {
        private readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, System.Collections.Generic.List<System.IDisposable>> _disposableOwnershipTable = new System.Runtime.CompilerServices.ConditionalWeakTable<object, System.Collections.Generic.List<System.IDisposable>>();

        public T Add<T>(object key, T obj) where T : System.IDisposable
        {
            System.Collections.Generic.List<System.IDisposable> list = this._disposableOwnershipTable.GetOrCreateValue(key);
            list.Add(obj);
            return obj;
        }

        public T Remove<T>(object key, T obj) where T : System.IDisposable
        {
            // GetOrCreateValue means that removing under an unknown key leaves an empty list
            // behind for that key.
            System.Collections.Generic.List<System.IDisposable> list = this._disposableOwnershipTable.GetOrCreateValue(key);
            list.Remove(obj);
            return obj;
        }

        public void DisposeAndRemove(object key)
        {
            System.Collections.Generic.List<System.IDisposable> list;
            // TryGetValue leaves list null for an unknown key, which makes the call do nothing.
            this._disposableOwnershipTable.TryGetValue(key, out list);
            if (list != null)
            {
                // Objects are disposed in insertion order, and if one Dispose throws, the rest are
                // skipped and the key stays registered.
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Dispose();
                }
                this._disposableOwnershipTable.Remove(key);
            }
        }
    }
}
