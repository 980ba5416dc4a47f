/*
 * Extension methods that attach an animation to a state-machine transition. Each one wraps a
 * caller-supplied factory in a LazyAction, assigns it as the transition's Action and returns it.
 * The factory itself is not called inside these methods.
 */
using System;
using Evtero.Actions.Interval;
using Evtero.Fsm;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using BRITEVEX.Machines.Networking.Model;

namespace BRITEVEX.Machines.Slots
{
    public static class StateMachineExtensions
    {
        public static AbstractIntervalAction SetLazyAnimation<T>(this T @this, Func<AbstractIntervalAction> actionFactory)
            where T : AbstractTransition
        {
            var animation = new LazyAction(actionFactory);
            @this.Action = animation;
            return animation;
        }

        public static AbstractIntervalAction SetLazyAnimation<T>(this T @this, Func<SpinResponseEx, AbstractIntervalAction> actionFactory)
            where T : AbstractTransition, IResponseTransition<SpinResponseEx>
        {
            // The lambda reads CurrentResponse when it is invoked, not when SetLazyAnimation runs,
            // so the factory gets whatever response the transition holds at that later moment.
            var animation = new LazyAction(() => actionFactory(@this.CurrentResponse));
            @this.Action = animation;
            return animation;
        }

        /// <summary>
        /// Задаёт анимацию, зависящую от предыдущего ответа от сервера.
        /// </summary>
        public static AbstractIntervalAction SetLazyAnimation<T>(this T @this, Func<SpinResponseEx, SpinResponseEx, AbstractIntervalAction> actionFactory)
            where T : AbstractTransition, IResponseTransition<SpinResponseEx>
        {
            // Both responses are read only when the lambda is invoked, so they reflect the
            // transition's state at that time rather than at setup.
            var animation = new LazyAction(() => actionFactory(@this.CurrentResponse, @this.PreviousResponse));
            @this.Action = animation;
            return animation;
        }
    }
}
