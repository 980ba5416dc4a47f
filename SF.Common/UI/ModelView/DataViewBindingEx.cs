using System;
using System.Collections.Generic;
using Evtero;
using Evtero.MVC;
using Index = Evtero.MVC.Index;

namespace SF.Common.UI.ModelView
{
    /// <summary>
    /// Maps each data type to the view that shows it and builds views by the factory registered for
    /// the view type. The size of the first view built of a type is the size hint for that type.
    /// </summary>
    public class DataViewBindingEx : DataViewBinding
    {
        private readonly Dictionary<Type, Type> _viewTypes = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, Action<IScrollItem, object, int>> _setters = new Dictionary<Type, Action<IScrollItem, object, int>>();
        private readonly Dictionary<Type, Func<IScrollItem>> _factories = new Dictionary<Type, Func<IScrollItem>>();
        private readonly Dictionary<Type, Size> _sizes = new Dictionary<Type, Size>();

        public void Bind<TData, TView>() where TView : IDataView<TData>
        {
            _viewTypes[typeof(TData)] = typeof(TView);
            _setters[typeof(TData)] = (view, data, tag) => ((IDataView<TData>)view).SetData((TData)data, tag);
        }

        public void RegisterViewFactory<TView>(Func<TView> factory) where TView : IScrollItem
        {
            _factories[typeof(TView)] = () => factory();
        }

        public override Size SizeHint(Index index, Type dataType)
        {
            var viewType = DataTypeToItemType(dataType, index);
            Size size;
            return viewType != null && _sizes.TryGetValue(viewType, out size) ? size : Size.Empty;
        }

        protected override Type DataTypeToItemType(Type type, Index index)
        {
            Type viewType;
            return type != null && _viewTypes.TryGetValue(type, out viewType) ? viewType : null;
        }

        protected override IScrollItem CreateItemByType(Type type)
        {
            Func<IScrollItem> factory;
            if (!_factories.TryGetValue(type, out factory))
            {
                throw new InvalidOperationException($"No view factory registered for {type.Name}");
            }
            var item = factory();
            if (!_sizes.ContainsKey(type))
            {
                _sizes[type] = item.ItemSize;
            }
            return item;
        }

        protected override void SetDataInternal(IScrollItem so, Index index, object data, int role)
        {
            _setters[data.GetType()](so, data, role);
        }
    }
}
