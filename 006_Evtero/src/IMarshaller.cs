/*
 * Marshal and MarshalAsync each take an action, with overloads that pass a state argument rather
 * than capturing it.
 */
namespace Evtero
{
    using System;
    using System.Runtime.CompilerServices;

    public interface IMarshaller
    {
        void Marshal(Action action);
        void Marshal<T>(Action<T> action, T state);

        void MarshalAsync(Action action);
        void MarshalAsync<T>(Action<T> action, T state);
    }
}
