/*
 * Turns a component, a method holder and stored parameters into interval actions that call that
 * method on the component when run. FuncActionContext carries the inputs, and FuncActionCreator
 * wraps the call in a FuncAction and returns it through AsInterval.
 */
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Scene.Builders.V2;
using Evtero.Utils;

namespace Evtero.Scene.V2.Builders.V2
{
    /// <summary>
    /// Holds the data captured by the action closures; DoOnEnd is passed unchanged to FuncAction.
    /// </summary>
    internal struct FuncActionContext
    {
        public readonly IMethodHolder MethodHolder;
        public readonly IReflectComponent Instance;
        public readonly object[] Params;
        public readonly bool DoOnEnd;

        public FuncActionContext(IReflectComponent component, IMethodHolder methodHolder, object[] prm, bool doOnEnd)
        {
            Instance = component;
            MethodHolder = methodHolder;
            Params = prm;
            DoOnEnd = doOnEnd;
        }
    }

    internal class FuncActionCreator : IGenericFunctions<FuncActionContext, AbstractIntervalAction>
    {
        /// <summary>
        /// Used for methods without parameters; Params is not read here.
        /// </summary>
        public AbstractIntervalAction Function(FuncActionContext context)
        {
            var instance = context.Instance;
            var holder = context.MethodHolder;

            return new FuncAction
            (
                () => { holder.Invoke(instance); }, context.DoOnEnd
            ).AsInterval();
        }

        public AbstractIntervalAction Function<T>(FuncActionContext context)
        {
            // Only the first parameter is used, and it is converted once here, while the action is
            // built, not each time it runs.
            T param = ResourceConverter.Convert<T>(context.Params[0]);
            var instance = context.Instance;
            // This cast throws InvalidCastException if the holder does not take a parameter of
            // type T.
            var holder = (IMethodHolder<T>)context.MethodHolder;

            return new FuncAction
            (
                () => { holder.Invoke(instance, param); }, context.DoOnEnd
            ).AsInterval();
        }
    }
}
