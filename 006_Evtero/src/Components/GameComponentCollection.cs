/*
 * Wraps a ComponentCollection and lazily keeps two cached arrays: the active components in list
 * order, and the visible ones sorted by DrawOrder. It subscribes to the collection's add and
 * remove events and to each member's change events, which only set dirty flags. A cache is rebuilt
 * the next time its property is read while its flag is set. Both properties return a Components<T>
 * over the shared array and count, so a later rebuild overwrites what an earlier result points at.
 */
using Evtero.Utils;
using System;
using System.Collections.Generic;

namespace Evtero.Components
{
    internal class GameComponentComparer : IComparer<GameComponent>
    {
        public int Compare(GameComponent x, GameComponent y)
        {
            // Sorts ascending by DrawOrder: a component with order 1 comes before one with order
            // 3, since 1 - 3 is negative.
            return x.DrawOrder - y.DrawOrder;
        }
    }

    public class GameComponentCollection<T> where T : GameComponent
    {
        private readonly ComponentCollection<T> _collection;
        private readonly GameComponentComparer _comparer = StaticSingleton<GameComponentComparer>.Instance;
        private T[] _active;
        private int _activeCount;

        private T[] _visible;
        private int _visibleCount;
        private Dirty _dirty;

        public GameComponentCollection(ComponentCollection<T> collection)
        {
            _active = EmptyArray<T>.Instance;
            _visible = EmptyArray<T>.Instance;
            _collection = collection;
            _collection.ComponentAdded += CollectionComponentAdded;
            _collection.ComponentRemoved += CollectionComponentRemoved;
            // Starting dirty makes the first read of either property build its array.
            _dirty = Dirty.All;
        }

        private void CollectionComponentRemoved(T arg1, ComponentRemoveMode arg2)
        {
            // Unsubscribing here keeps removed components from marking this cache dirty.
            arg1.VisibleChanged -= OnVisibleStateChanged;
            arg1.DrawOrderChanged -= OnVisibleStateChanged;
            arg1.ActiveChanged -= OnActiveStateChanged;
            _dirty = Dirty.All;
        }

        private void CollectionComponentAdded(T obj)
        {
            obj.VisibleChanged += OnVisibleStateChanged;
            // A DrawOrder change marks only the visible array dirty, since only that one is
            // sorted.
            obj.DrawOrderChanged += OnVisibleStateChanged;
            obj.ActiveChanged += OnActiveStateChanged;
            _dirty = Dirty.All;
        }

        private void OnActiveStateChanged(GameComponent component)
        {
            _dirty |= Dirty.Active;
        }

        private void OnVisibleStateChanged(GameComponent component)
        {
            _dirty |= Dirty.Visible;
        }

        public Components<T> ActiveComponents
        {
            get
            {
                if ((_dirty & Dirty.Active) != 0)
                {
                    _dirty &= ~Dirty.Active;
                    var index = 0;

                    var all = _collection.All;

                    if (all.Count > 0)
                    {
                        // The buffer grows to twice the member count when too small: with 5
                        // members and a length of 4, it becomes 10 slots. It never shrinks.
                        if (_active.Length < all.Count)
                            _active = new T[2*all.Count];

                        for (int i = 0; i < all.Count; i++)
                        {
                            var c = all[i];
                            if (c.Active)
                            {
                                _active[index++] = c;
                            }
                        }
                    }

                    // Slots past the new count are cleared so the array keeps no reference to
                    // components that dropped out. With no members, all earlier entries are
                    // cleared.
                    while (_activeCount > index)
                        _active[--_activeCount] = null;

                    _activeCount = index;
                }

                return new Components<T> {Collection = _active, Count = _activeCount};
            }
        }

        public Components<T> VisibleComponents
        {
            get
            {
                if ((_dirty & Dirty.Visible) != 0)
                {
                    _dirty &= ~Dirty.Visible;
                    var index = 0;

                    var all = _collection.All;

                    if (all.Count > 0)
                    {
                        if (_visible.Length < all.Count)
                            _visible = new T[2*all.Count];

                        for (int i = 0; i < all.Count; i++)
                        {
                            var c = all[i];
                            if (c.Visible)
                            {
                                _visible[index++] = c;
                            }
                        }

                        // Array.Sort is not stable, so components with equal DrawOrder may come
                        // out in any order.
                        if (index > 1)
                            Array.Sort(_visible, 0, index, _comparer);
                    }

                    while (_visibleCount > index)
                        _visible[--_visibleCount] = null;

                    _visibleCount = index;
                }

                return new Components<T> {Collection = _visible, Count = _visibleCount};
            }
        }

        [Flags]
        private enum Dirty : byte
        {
            Active = 1 << 0,
            Visible = 1 << 1,
            All = Active | Visible
        }
    }
}
