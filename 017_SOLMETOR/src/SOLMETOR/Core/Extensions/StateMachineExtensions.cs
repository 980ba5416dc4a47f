/*
 * Attaches an animation to a spin-response transition so that it is built only when the
 * transition's action runs. A transition with no action gets a MutableLazyAction. Each factory is
 * wrapped in a LazyAction that reads CurrentResponse when evaluated, registered by order or in
 * parallel, and the MutableLazyAction is returned. Any other existing action type goes to
 * SetLazyAnimation instead.
 */
using System;
using Evtero.Actions.Interval;
using Evtero.Fsm;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using SOLMETOR.Core.Actions;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;

// ReSharper disable once CheckNamespace

namespace SOLMETOR.Core.Extensions
{
    public static class StateMachineExtensions
    {
        public static AbstractIntervalAction SetLazyAnimationInOrder<T>(this T @this, Func<SpinResponseEx, AbstractIntervalAction> actionFactory, int order = 0, ActionOrderType orderType = ActionOrderType.Sequence) where T : AbstractTransition, IResponseTransition<SpinResponseEx>
        {
            if (@this.Action == null)
            {
                @this.Action = new MutableLazyAction();
            }

            if (@this.Action is MutableLazyAction)
            {
                var lazyAction = (MutableLazyAction)@this.Action;
                switch (orderType)
                {
                    case ActionOrderType.Sequence:
                        lazyAction.RegisterActionIntoSequence(new LazyAction(() => actionFactory(@this.CurrentResponse)), order);
                        break;
                    case ActionOrderType.Parallel:
                        // The order argument plays no part in parallel registration.
                        lazyAction.RegisterActionIntoParallel(new LazyAction(() => actionFactory(@this.CurrentResponse)));
                        break;
                }
                return lazyAction;
            }
            return @this.SetLazyAnimation(actionFactory);
        }
    }
}
