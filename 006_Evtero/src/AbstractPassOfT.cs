/*
 * Extends a pass with a list of items that derived classes process in DoPass. In Once mode the
 * list is emptied after each Do, so items added before a frame are handled by one run and then
 * dropped.
 */
using System.Collections.Generic;

namespace Evtero
{
    public abstract class AbstractPass<T> : AbstractPass where T : class
    {
        protected readonly List<T> ItemsInternal;

        public PassMode Mode;

        protected abstract void DoPass(GameTime time);

        protected AbstractPass(int capacity)
        {
            ItemsInternal = new List<T>(capacity);
        }

        public void Add(T item)
        {
            // Null items are ignored rather than rejected, so the list never holds null.
            if (item == null)
            {
                return;
            }

            ItemsInternal.Add(item);
        }

        public void Remove(T item)
        {
            if (item == null)
            {
                return;
            }

            ItemsInternal.Remove(item);
        }

        public override void Do(GameTime time)
        {
            DoPass(time);

            if (Mode == PassMode.Once && ItemsInternal.Count > 0)
            {
                ItemsInternal.Clear();
            }
        }
    }
}
