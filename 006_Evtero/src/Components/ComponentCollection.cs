/*
 * Keeps an ordered list of non-null components. It raises ComponentAdded after each add, and
 * ComponentRemoved, with the caller's mode, only when a component was actually removed, so
 * listeners such as GameComponentCollection can track membership.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Components
{
    public class ComponentCollection<T> where T : class
    {
        private readonly List<T> _all;

        public event Action<T> ComponentAdded;

        public event Action<T, ComponentRemoveMode> ComponentRemoved;

        public ComponentCollection(int capacity)
        {
            _all = new List<T>(capacity);
        }

        public void Add(T component)
        {
            if (component != null)
            {
                // Duplicates are not checked, so adding the same component twice stores it twice
                // and raises the event twice.
                _all.Add(component);
                if (ComponentAdded != null)
                    ComponentAdded(component);
            }
        }

        public void Remove(T component, ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
        {
            if (component != null && _all.Remove(component) && ComponentRemoved != null)
            {
                ComponentRemoved(component, mode);
            }
        }

        public void RemoveAll(ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
        {
            if (ComponentRemoved != null)
            {
                // Components are removed from the front one at a time, so each handler sees a list
                // that no longer holds the component it is told about.
                while (_all.Count > 0)
                {
                    var component = _all[0];

                    _all.Remove(component);
                    ComponentRemoved(component, mode);
                }
            }
            else
            {
                _all.Clear();
            }
        }

        public IReadOnlyList<T> All
        {
            get { return _all; }
        }
    }
}
