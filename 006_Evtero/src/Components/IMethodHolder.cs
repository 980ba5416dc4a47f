/*
 * Method descriptors: a parameter count, an index-to-Type lookup, and Invoke on an
 * IReflectComponent with object arguments or one typed argument.
 */
namespace Evtero.Components
{
    using System;

    public interface IMethodHolder
    {
        int ParametersCount { get; }
        Type this[int index] { get; }

        void Invoke(IReflectComponent instance, params object[] parameters);
    }

    public interface IMethodHolder<in P1> : IMethodHolder
    {
        void Invoke(IReflectComponent instance, P1 param1);
    }
}
