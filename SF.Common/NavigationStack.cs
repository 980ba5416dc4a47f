using System.Collections.Generic;

namespace SF.Common
{
    /// <summary>
    /// The back and accept keys act on the most recently registered item only.
    /// </summary>
    public class NavigationStack
    {
        private readonly List<ICancallable> _items = new List<ICancallable>();
        private readonly object _lock = new object();

        public void Register(ICancallable item)
        {
            lock (_lock)
            {
                _items.Remove(item);
                _items.Add(item);
            }
        }

        public void Unregister(ICancallable item)
        {
            lock (_lock)
            {
                _items.Remove(item);
            }
        }

        /// <summary>
        /// Returns false when nothing is registered, so the caller can handle the key itself.
        /// </summary>
        public bool CancelLast()
        {
            var last = Last();
            if (last == null)
            {
                return false;
            }
            last.Cancel();
            return true;
        }

        public bool AcceptLast()
        {
            var last = Last() as IAcceptable;
            if (last == null)
            {
                return false;
            }
            last.Accept();
            return true;
        }

        private ICancallable Last()
        {
            lock (_lock)
            {
                return _items.Count == 0 ? null : _items[_items.Count - 1];
            }
        }
    }
}
