/*
 * Keeps an ordered list of slot component registrations and turns it into component instances. A
 * subclass's Register and Configure fill the list while the base constructor runs, before any
 * derived constructor body. They can therefore rely only on state the base has already set. Type
 * entries are created through the ComponentFactory by type. Factory entries call their own
 * delegate and come after all type entries, whatever order they were registered in. Insert,
 * Replace and Remove edit only the type entries, finding them by concrete or base type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SF.Common.Controllers.Infra;

namespace SOLMETOR.Areas.Machine.Components
{
    /// <summary>
    /// Pairs the concrete component type with the type it was registered as. Replace checks
    /// BaseType, and IndexOf matches on it as well as on Type.
    /// </summary>
    public struct ComponentType
    {
        public Type Type { get; set; }
        public Type BaseType { get; set; }

        public ComponentType(Type type, Type baseType)
        {
            this = new ComponentType();
            Type = type;
            BaseType = baseType;
        }
    }

    struct ComponentFactoryType
    {
        public Type Type { get; private set; }
        public Func<ComponentFactory, SlotComponentBase> Create { get; private set; }

        public ComponentFactoryType(Type type, Func<ComponentFactory, SlotComponentBase> factory)
        {
            this = new ComponentFactoryType();
            Type = type;
            Create = factory;
        }
    }

    abstract class SlotComponentsBase
    {
        readonly ComponentFactory _controllerContext;
        readonly List<ComponentType> _components;
        readonly List<ComponentFactoryType> _actions;

        protected SlotComponentsBase(ComponentFactory controllerContext)
        {
            _controllerContext = controllerContext;
            _components = new List<ComponentType>();
            _actions = new List<ComponentFactoryType>();
            Register();
            Configure();
        }

        protected abstract void Register();
        protected abstract void Configure();
        
        public IEnumerable<ComponentType> GetTypes()
        {
            // Factory entries are reported with their own type as both the concrete and the base
            // type.
            return _components.Concat(_actions.Select(a => new ComponentType(a.Type, a.Type)));
        }

        public IEnumerable<SlotComponentBase> GetComponents()
        {
            // The sequence is lazy, so each enumeration creates a fresh set of components.
            return _components
                .Select(t => _controllerContext.Create(t.Type))
                .Concat(_actions.Select(a => a.Create(_controllerContext)));
        }

        protected void Register<T>() where T : SlotComponentBase
        {
            _components.Add(GetValue<T>());
        }

        protected void RegisterAs<T, TBase>() where T : TBase where TBase : SlotComponentBase
        {            
            _components.Add(new ComponentType(typeof(T), typeof(TBase)));
        }

        protected void RegisterFactory<T>(Func<ComponentFactory, T> factory) where T : SlotComponentBase
        {
            _actions.Add(new ComponentFactoryType(typeof(T), factory));
        }

        protected void Append<T>() where T : SlotComponentBase
        {
            Register<T>();
        }

        protected void AppendAs<T, TBase>() where T : TBase where TBase : SlotComponentBase
        {
            RegisterAs<T, TBase>();
        }

        protected void Remove<T>()
        {
            // When T is not registered, IndexOf gives -1 and RemoveAt throws
            // ArgumentOutOfRangeException.
            var old = IndexOf<T>();           
            _components.RemoveAt(old);
        }

        protected void Insert<T>(int index) where T : SlotComponentBase
        {
            _components.Insert(index, GetValue<T>());
        }

        protected void Replace<TOld, TNew>() 
            where TOld : SlotComponentBase
            where TNew : SlotComponentBase
        {            
            var oldIndex = IndexOf<TOld>();
            if (oldIndex < 0)
            {
                throw new IndexOutOfRangeException();
            }
            var oldType = _components[oldIndex].BaseType;
            // IsSubclassOf is strict. After RegisterAs<A, B>, Replace<A, C> needs C to derive from
            // B, and C equal to B is rejected. The new entry keeps B as its base type, so later
            // lookups by B still find it.
            if (!typeof(TNew).GetTypeInfo().IsSubclassOf(oldType))
            {
                throw new ArgumentException();
            }
            _components.RemoveAt(oldIndex);
            _components.Insert(oldIndex, new ComponentType(typeof(TNew), oldType));
        }

        protected void InsertAfter<T, TNew>()
            where T : SlotComponentBase
            where TNew : SlotComponentBase
        {
            var toInsertAt = IndexOf<T>();
            if (toInsertAt < 0)
            {
                throw new IndexOutOfRangeException();
            }
            // Example: with entries [A, B], InsertAfter<A, C> gives [A, C, B].
            _components.Insert(toInsertAt + 1, GetValue<TNew>());
        }

        protected void InsertBefore<T, TNew>()
            where T : SlotComponentBase
            where TNew : SlotComponentBase
        {
            var toInsertAt = IndexOf<T>();
            if (toInsertAt < 0)
            {
                throw new IndexOutOfRangeException();
            }
            _components.Insert(toInsertAt, GetValue<TNew>());
        }

        int IndexOf<T>()
        {
            for (var i = 0; i < _components.Count; ++i)
            {
                var t = _components[i];
                // Returns the first entry whose concrete or base type is T.
                if ((t.BaseType == typeof(T)) || (t.Type == typeof(T)))
                {
                    return i;
                }
            }
            return -1;
        }

        ComponentType GetValue<T>() where T : ControllerBase
        {
            return new ComponentType(typeof (T), typeof (T));
        }
    }
}
