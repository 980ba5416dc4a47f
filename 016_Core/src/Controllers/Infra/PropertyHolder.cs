/*
 * Registry of values keyed by Type or string, guarded by a lock, whose lookups fall back through a
 * chain of parent holders. Each set replaces any earlier entry under its key, stores a getter
 * returning the given instance, and raises PropertySet with the key after the lock is released;
 * controllers turn that event into a dispatch through their tree. Reads find the getter under the
 * lock but invoke and cast it outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Core.Controllers.Infra
{
    public class PropertyDispatchEvent : Events.IEvent
    {
        /// <summary>
        /// A Type or string key that was set, or null when a controller only asks its children to
        /// relink.
        /// </summary>
        public object Key;

        public PropertyDispatchEvent(object key)
        {
            Key = key;
        }
    }

    public class PropertyHolder
    {
        public PropertyHolder ParentPropertyHolder;

        /// <summary>
        /// The empty initial handler lets the event be raised while it has no subscribers.
        /// </summary>
        public event Action<PropertyDispatchEvent> PropertySet = a => {};

        private readonly object _lock = new object();
        private readonly Dictionary<object, Func<object>> _propertyGetters = new Dictionary<object, Func<object>>();

        private bool InternalTryGet<T>(object key, out T result)
        {
            bool success;
            Func<object> getter;

            lock (_lock)
            {
                success = _propertyGetters.TryGetValue(key, out getter);
            }

            if (success)
            {
                // A stored value that is not a T throws InvalidCastException here rather than
                // falling back to the parent.
                result = (T)getter();
                return true;
            }

            // Own entries shadow the parent's; a key missing all the way up the chain yields
            // default(T) and false.
            if (ParentPropertyHolder != null)
            {
                if (ParentPropertyHolder.InternalTryGet(key, out result))
                {
                    return true;
                }
            }

            result = default(T);
            return false;
        }

        public bool TryGet<T>(Type type, out T result)
        {
            return InternalTryGet(type, out result);
        }

        public T Get<T>()
        {
            return Get<T>(typeof (T));
        }

        public T Get<T>(Type type)
        {
            T result;
            if (!TryGet(type, out result))
            {
                throw new KeyNotFoundException($@"No property with type {type} exported");
            }
            return result;
        }

        public T Get<T>(string name)
        {
            T result;
            if (!TryGet(name, out result))
            {
                throw new KeyNotFoundException($@"No proerty with name {name} exported");
            }
            return result;
        }

        public bool TryGet<T>(string name, out T result)
        {
            return InternalTryGet(name, out result);
        }

        public void Set<T>(T instance)
        {
            // The key is the static type T, so Set<IFoo>(foo) is found by Get<IFoo>() but not
            // under the concrete type.
            Set(typeof (T), instance);
        }

        public void Set<T>(Type type, T instance)
        {
            InternalSetProperty(type, () => instance, @override: true, singleInstance: true);
        }

        public void Set<T>(string name, T instance)
        {
            InternalSetProperty(name, () => instance, @override: true, singleInstance: true);
        }

        public void SetAsImplementedInterfaces<T>(T o)
        {
            // Registers the object under each interface of its runtime type, not under the class
            // itself, and raises PropertySet once per interface.
            foreach (var implementedInterface in o.GetType().GetTypeInfo().ImplementedInterfaces)
            {
                Set(implementedInterface, o);
            }
        }

        private void InternalSetProperty(object key, Func<object> factoryMethod, bool @override, bool singleInstance)
        {
            lock (_lock)
            {
                if (!@override && _propertyGetters.ContainsKey(key))
                {
                    throw new InvalidOperationException();
                }
                if (singleInstance)
                {
                    object instance = null;
                    // The wrapper caches the factory's first non-null result; the factories passed
                    // by Set just return their captured instance.
                    _propertyGetters[key] = () =>
                    {
                        if (instance == null)
                        {
                            instance = factoryMethod();
                        }
                        return instance;
                    };
                }
                else
                {
                    _propertyGetters[key] = factoryMethod;
                }
            }
            PropertySet(new PropertyDispatchEvent(key));
        }
    }
}
