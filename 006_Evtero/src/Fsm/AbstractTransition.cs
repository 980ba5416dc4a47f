/*
 * A transition links a source BaseState to a target fixed at construction. Setting SourceState
 * registers the transition in the source's transitions list, which is where BaseState.SendEvent
 * looks for it. Subclasses decide through EventTest whether an event fires it. DoTrigger runs the
 * optional Action and hands completion to the TransitionContext when the action's Done fires, or
 * at once when there is no Action; DoInterrupt and DoFinish detach that handler again.
 */
using System;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Events;

namespace Evtero.Fsm
{
    public abstract class AbstractTransition
    {
        /// <summary>
        /// This may be null; ExclusiveState ignores transitions with no target.
        /// </summary>
        private readonly AbstractState _targetState;
        private BaseState _sourceState;
        private ActionActivator _activator;

        public AbstractIntervalAction Action;

        public string Id;


        // Constructors

        protected AbstractTransition(AbstractState targetState)
        {
            _targetState = targetState;
        }

        protected AbstractTransition(AbstractState targetState, BaseState sourceState) : this(targetState)
        {
            SourceState = sourceState;
        }


        // Properties

        public BaseState SourceState
        {
            get { return _sourceState; }

            // Reassigning moves the transition from the old source's list to the new one; null
            // only unregisters it.
            set
            {
                if (!ReferenceEquals(value, _sourceState))
                {
                    if (_sourceState != null)
                        _sourceState.transitions.Remove(this);

                    if (value != null)
                        value.transitions.Add(this);

                    _sourceState = value;
                }
            }
        }

        public AbstractState TargetState
        {
            get { return _targetState; }
        }


        // Methods

        public abstract bool EventTest(Event e);

        public event Action<Event> Triggered;
        public event Action Finished;
        public event Action Interrupted;


        public virtual void Reset()
        {
        }

        protected virtual void OnTrigger(Event e)
        {
        }

        protected virtual void OnFinished()
        {
        }

        protected virtual void OnInterrupted()
        {
        }

        /// <summary>
        /// When an Action is set, SourceState must be set too, since the activator is built from
        /// the source's FramePulse. The action starts before context.DoFinish is hooked to its
        /// Done, and OnTrigger and Triggered run after that. Without an Action, the hooks run and
        /// the context is finished synchronously.
        /// </summary>
        public void DoTrigger(TransitionContext context)
        {
            if (Action != null)
            {
                if (_activator == null)
                    _activator = new ActionActivator(_sourceState.FramePulse);
                _activator.Action = Action;

                _activator.Start();
                _activator.Action.Done += context.DoFinish;

                OnTrigger(context.Event);
                if (Triggered != null)
                    Triggered(context.Event);
            }
            else
            {
                OnTrigger(context.Event);
                if (Triggered != null)
                    Triggered(context.Event);

                context.DoFinish();
            }
        }

        /// <summary>
        /// The Done handler is removed before the action is ended, so ending it does not call the
        /// context's DoFinish.
        /// </summary>
        public void DoInterrupt(TransitionContext context)
        {
            if (_activator != null && _activator.Action != null)
            {
                _activator.Action.Done -= context.DoFinish;
                _activator.End();
            }

            OnInterrupted();
            if (Interrupted != null)
                Interrupted();
        }

        /// <summary>
        /// If an action was ever used, its Done handler for this context is removed before
        /// OnFinished and Finished run.
        /// </summary>
        public void DoFinish(TransitionContext context)
        {
            if (_activator != null && _activator.Action != null)
                _activator.Action.Done -= context.DoFinish;

            OnFinished();
            if (Finished != null)
                Finished();
        }
    }
}
