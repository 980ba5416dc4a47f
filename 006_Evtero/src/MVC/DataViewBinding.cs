/*
 * Maps model data to scroll items and recycles the items by type. CreateItemContext derives an
 * item type from the data's runtime type through DataTypeToItemType. It then takes an item from
 * that type's Cache stack or creates a new one, and fills it through SetData. CacheItemContext
 * resets a context's draw order and pushes its item back for reuse. ScrollItemContext pairs an
 * Index with its item and tracks the draw-order offset applied to the item's views.
 */
using System;
using System.Collections.Generic;

namespace Evtero.MVC
{
    /// <summary>
    /// Cell position; Model is null when built with the two-argument constructor, which makes
    /// IsValid false.
    /// </summary>
    public struct Index : IEquatable<Index>
    {
        public readonly Int32 Row; 

        public readonly Int32 Column;

        public readonly IDataModel Model;


        public Index(IDataModel model, Int32 row, Int32 column)
        {
            this.Model = model;
            this.Row = row; 
            this.Column = column;
        }


        public Index(Int32 row, Int32 column)
        {
            this.Model = null;
            this.Row = row;
            this.Column = column;
        }


        /// <summary>
        /// Equality compares Row and Column only, so indexes from different models, or one with no
        /// model, compare equal.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            return obj is Index && Equals((Index) obj);
        }


        /// <summary>
        /// XOR of row and column, so (1,2) and (2,1) share hash 3.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return Row ^ Column;
        }

        
        public Boolean Equals(Index other)
        {
            return Row == other.Row && Column == other.Column;
        }

        public static Boolean Equals(Index i1, Index i2)
        {
            return i1.Row == i2.Row && i1.Column == i2.Column;
        }

        public Boolean IsValid
        {
            get
            {
                return Column >= 0 && Row >= 0 && Model != null;
            }
        }

        /// <summary>
        /// Ordering compares squared distance from (0,0), not row-major position: (R2,C0) gives 4
        /// and (R1,C2) gives 5, so the latter is greater; (1,2) and (2,1) are neither greater nor
        /// less, yet not equal.
        /// </summary>
        public static Boolean operator > (Index i1, Index i2)
        {
            return 
                (i1.Column * i1.Column + i1.Row * i1.Row) > 
                (i2.Column * i2.Column + i2.Row * i2.Row);
        }

        public static Boolean operator < (Index i1, Index i2)
        {
            return 
                (i1.Column * i1.Column + i1.Row * i1.Row) < 
                (i2.Column * i2.Column + i2.Row * i2.Row);
        }

        public static Boolean operator >= (Index i1, Index i2)
        {
            return 
                (i1.Column * i1.Column + i1.Row * i1.Row) >= 
                (i2.Column * i2.Column + i2.Row * i2.Row);
        }

        public static Boolean operator <= (Index i1, Index i2)
        {
            return 
                (i1.Column * i1.Column + i1.Row * i1.Row) <= 
                (i2.Column * i2.Column + i2.Row * i2.Row);
        }

        public static Boolean operator == (Index i1, Index i2)
        {
            return Equals(i1, i2);
        }

        public static Boolean operator != (Index i1, Index i2)
        {
            return !Equals(i1, i2);
        }


        public override string ToString()
        {
            return string.Format("Index (R: {0}, C: {1})", Row, Column);
        }
    }


    /// <summary>
    /// _order records the draw-order offset applied to the item's views; as a value type, each copy
    /// tracks its own offset.
    /// </summary>
    public struct ScrollItemContext
    {
        private Int32 _order;

        public readonly IScrollItem ScrollItem;
        
        public readonly Index Index;

        public ScrollItemContext(Index index, IScrollItem item)
        { 
            this._order = 0;
            this.Index = index; 
            this.ScrollItem = item;
        }


        /// <summary>
        /// Shifts each view's DrawOrder by the difference from the current offset: from 0,
        /// SetOrder(3) adds 3 and a later SetOrder(0) subtracts 3. Nothing happens without an item
        /// or when the order is unchanged.
        /// </summary>
        public void SetOrder(Int32 order)
        {
            if (ScrollItem != null)
            {
                Int32 delta = order - _order;

                if (delta != 0)
                {
                    for (Int32 i = 0; i < ScrollItem.Views.Count; ++i)
                    {
                        ScrollItem.Views[i].DrawOrder += delta;
                    }

                    _order = order;
                }
            }
        }
    }
    
    
    public abstract class DataViewBinding : Disposable, IDataViewBinding
    {
        /// <summary>
        /// Idle items keyed by their runtime type.
        /// </summary>
        protected Dictionary<Type, Stack<IScrollItem>> Cache;


        protected DataViewBinding()
        { 
            Cache = new Dictionary<Type, Stack<IScrollItem>>();
        }


        protected abstract Type DataTypeToItemType(Type type, Index index);


        protected abstract IScrollItem CreateItemByType(Type type);


        public virtual Size SizeHint(Index index, Type dataType)
        { 
            return Size.Empty; 
        }


        /// <summary>
        /// Null data gives a null data type; if DataTypeToItemType then yields null, the context
        /// has no item and SetData is skipped.
        /// </summary>
        public ScrollItemContext CreateItemContext(Index index, Object data)
        {
            Type dataType = data != null ? data.GetType() : null;
            Type itemType = DataTypeToItemType(dataType, index);
            ScrollItemContext context = CreateContextByType(itemType, index);

            if (context.ScrollItem != null)
            {
                SetData(index, context.ScrollItem, data);
            }

            return context;
        }


        /// <summary>
        /// The cache is tried first, so reuse works when CreateItemByType returns instances of
        /// exactly the requested type, the key CacheItemContext files them under.
        /// </summary>
        protected ScrollItemContext CreateContextByType(Type type, Index index)
        {
            IScrollItem so = null;

            if (type != null)
            {
                so = GetItemFromCache(type) ?? CreateItemByType(type);
            }

            return new ScrollItemContext(index, so);
        }


        /// <summary>
        /// Writes only when data is non-null and the item's runtime type equals the type the data
        /// maps to; a mismatched item is refused with false.
        /// </summary>
        public Boolean SetData(Index index, IScrollItem item, Object data, Int32 role = 0)
        {
            Boolean success = false;

            if (item != null && data != null)
            {
                Type itemType = item.GetType();
                Type dataType = data.GetType();

                if (itemType == DataTypeToItemType(dataType, index))
                {
                    SetDataInternal(item, index, data, role);
                    success = true; 
                }
            }

            return success;
        }


        protected abstract void SetDataInternal(IScrollItem so, Index index, Object data, Int32 role);


        /// <summary>
        /// Resets the view offset to 0 before pooling so a reused item starts at its base draw
        /// order; a context without an item is ignored.
        /// </summary>
        public void CacheItemContext(ScrollItemContext context)
        {
            IScrollItem so = context.ScrollItem;

            if (so != null)
            { 
                context.SetOrder(0);

                Type type = so.GetType();

                Stack<IScrollItem> stack;
            
                Cache.TryGetValue(type, out stack);

                if (stack == null)
                { 
                    stack = new Stack<IScrollItem>();
                }

                stack.Push(so);
                Cache[type] = stack;
            }
        }
        

        /// <summary>
        /// Returns null when the type has no stack or an empty one, so the caller falls back to
        /// creating an item.
        /// </summary>
        protected IScrollItem GetItemFromCache(Type type)
        { 
            IScrollItem so = null;

            Stack<IScrollItem> stack;
            
            Cache.TryGetValue(type, out stack);

            if (stack != null && stack.Count > 0)
            { 
                so = stack.Pop();
            }

            return so;
        }


        public event Action<IScrollItem, Size> ItemSizeChanged; 


        protected void OnChangeContentSize(IScrollItem so, Size size)
        { 
            if (ItemSizeChanged != null)
            { 
                ItemSizeChanged(so, size);
            } 
        }


        /// <summary>
        /// Only items sitting in the cache have their views deinitialized.
        /// </summary>
        public void Deinitialize()
        {
            foreach (Stack<IScrollItem> stack in Cache.Values)
            {
                foreach (IScrollItem so in stack)
                {
                    for (Int32 i = 0; i < so.Views.Count; ++i)
                    {
                        so.Views[i].Deinitialize();
                    }
                }
            }
        }


        /// <summary>
        /// Disposes only cached items, and only when disposing is true.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                foreach (Stack<IScrollItem> stack in Cache.Values)
                {
                    foreach (IScrollItem so in stack)
                    {                        
                        so.Dispose();
                    }
                }
            }
        }
    }
}
