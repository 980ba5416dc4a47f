using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evtero.MVC;

namespace SF.Common.UI.ModelView
{
    /// <summary>
    /// One item per row.
    /// </summary>
    public class SimpleListModel<T> : AbstractListModel, IEnumerable<T>
    {
        private readonly IList<T> _items;

        public SimpleListModel(IEnumerable<T> items)
        {
            _items = items.ToList();
        }

        public override int RowsCount => _items.Count;

        public override object Data(Index index)
        {
            return index.IsValid ? (object)_items[index.Row] : null;
        }

        public override System.Type TypeRole(Index index)
        {
            return Data(index)?.GetType();
        }

        /// <summary>
        /// Tells the views that the item's data changed; an item not in the list changes nothing.
        /// </summary>
        public void Invalidate(T item)
        {
            var row = _items.IndexOf(item);
            if (row >= 0)
            {
                OnDataChanged(CreateIndex(row, 0), CreateIndex(row, 0));
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The items laid out left to right in rows of the given number of columns; the cells after the
    /// last item are empty.
    /// </summary>
    public class WrappedListModel<T> : AbstractTableModel, IEnumerable<T>
    {
        private readonly IList<T> _items;
        private readonly int _columns;

        public WrappedListModel(IEnumerable<T> items, int columns = 1)
        {
            _items = items.ToList();
            _columns = columns;
        }

        public override int RowsCount => (_items.Count + _columns - 1) / _columns;

        public override int ColumnsCount => _columns;

        public override object Data(Index index)
        {
            if (!index.IsValid)
            {
                return null;
            }
            var position = index.Row * _columns + index.Column;
            return position < _items.Count ? (object)_items[position] : null;
        }

        public override System.Type TypeRole(Index index)
        {
            return Data(index)?.GetType();
        }

        public void Invalidate(T item)
        {
            var position = _items.IndexOf(item);
            if (position >= 0)
            {
                var index = CreateIndex(position / _columns, position % _columns);
                OnDataChanged(index, index);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
