/*
 * Wraps typed delegates so a method can be called on an IReflectComponent through the untyped
 * IMethodHolder interface. That interface reports the parameter count and each parameter's type by
 * index.
 */
using System;

namespace Evtero.Components
{
    public class MethodHolder<T> : IMethodHolder where T : IReflectComponent
    {
        private readonly Action<T> _action;

        public MethodHolder(Action<T> action)
        {
            _action = action;
        }

        public int ParametersCount
        {
            get { return 0; }
        }

        public Type this[int index]
        {
            // With no parameters, every index yields null.
            get { return null; }
        }

        public void Invoke(IReflectComponent instance, params object[] parameters)
        {
            _action((T) instance);
        }
    }

    public class MethodHolder<T, P1> : IMethodHolder<P1> where T : IReflectComponent
    {
        private readonly Action<T, P1> _action;

        public MethodHolder(Action<T, P1> action)
        {
            _action = action;
        }

        public int ParametersCount
        {
            get { return 1; }
        }

        public Type this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return typeof (P1);
                }

                // Any index other than 0 yields null.
                return null;
            }
        }

        public void Invoke(IReflectComponent instance, params object[] parameters)
        {
            // Casts the instance to T and parameters[0] to P1, so a wrong type throws
            // InvalidCastException and an empty array throws IndexOutOfRangeException.
            _action((T) instance, (P1) parameters[0]);
        }

        public void Invoke(IReflectComponent instance, P1 param1)
        {
            _action((T) instance, param1);
        }
    }
}
