/*
 * Abstract type-keyed registry of media providers with a typed lookup.
 */
namespace Evtero.Media
{
    using System;

    public abstract class MediaProviders
    {
        protected abstract object GetproviderByType(Type type);
        public abstract void AddProvider(Type type, object provider);

        public object GetProvider(Type type)
        {
            return this.GetproviderByType(type);
        }

        public T GetProvider<T>() where T : class
        {
            // The as cast turns a missing entry or a provider of the wrong type into null rather
            // than an exception.
            return this.GetProvider(typeof(T)) as T;
        }
    }

}
