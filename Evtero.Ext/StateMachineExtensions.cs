using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evtero.Events;
using Evtero.Fsm;
using Evtero.Scene.V2;

namespace Evtero.Ext
{
    public static class StateMachineExtensions
    {
        /// <summary>
        /// Sends the named event to the object's state machine and completes once every transition
        /// it triggered has played its animation to the end or was interrupted; at once when it
        /// triggered none or the object has no state machine.
        /// </summary>
        public static Task PostStateMachineEventAsync(this SceneObject sceneObject, string eventName)
        {
            var stateMachine = sceneObject.StateMachine;
            if (stateMachine == null)
            {
                return Task.CompletedTask;
            }

            var e = new ParamEvent<string>(eventName);
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var running = 0;
            var sent = false;

            var transitions = new List<AbstractTransition>();
            CollectTransitions(stateMachine, transitions);

            var triggeredHandlers = new Action<Event>[transitions.Count];
            for (var i = 0; i < transitions.Count; i++)
            {
                var transition = transitions[i];
                triggeredHandlers[i] = triggeredEvent =>
                {
                    if (!ReferenceEquals(triggeredEvent, e))
                    {
                        return;
                    }

                    running++;
                    Action onEnd = null;
                    onEnd = () =>
                    {
                        transition.Finished -= onEnd;
                        transition.Interrupted -= onEnd;
                        running--;
                        if (sent && running == 0)
                        {
                            done.TrySetResult(true);
                        }
                    };
                    transition.Finished += onEnd;
                    transition.Interrupted += onEnd;
                };
                transition.Triggered += triggeredHandlers[i];
            }

            try
            {
                stateMachine.SendEvent(e);
            }
            finally
            {
                for (var i = 0; i < transitions.Count; i++)
                {
                    transitions[i].Triggered -= triggeredHandlers[i];
                }
            }

            sent = true;
            if (running == 0)
            {
                done.TrySetResult(true);
            }
            return done.Task;
        }

        private static void CollectTransitions(AbstractState state, List<AbstractTransition> transitions)
        {
            var baseState = state as BaseState;
            if (baseState != null)
            {
                transitions.AddRange(baseState.Transitions);
            }

            var children = state.Children;
            for (var i = 0; i < children.Count; i++)
            {
                CollectTransitions(children[i], transitions);
            }
        }
    }
}
