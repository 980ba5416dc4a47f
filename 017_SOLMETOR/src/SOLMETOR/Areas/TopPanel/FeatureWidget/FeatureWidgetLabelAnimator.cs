/*
 * Plays a looping cycle of state transitions on a label with two sub-labels, Label0 and Label1,
 * stepped by the label's frame pulse through an ActionActivator. BuildAnimation chooses the
 * transitions from the label entries, and Start hands the result to the activator. Each transition
 * shows the source state on Label0 and the target state on Label1, plays "anim", and then moves
 * Label0 to the target, so the next transition starts from what is already on screen. Stop hides
 * both sub-labels and ends the activator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Events;
using Evtero.Scene.V2;
using ReelsEngine;

using SOLMETOR.Core.ActionPlan;

using Evtero;

namespace SOLMETOR.Areas.TopPanel.FeatureWidget
{
    internal class FeatureWidgetLabelAnimator:IDisposable
    {
        private readonly SceneObject _label;
        private readonly SceneObject _label0;
        private readonly SceneObject _label1;
        private readonly ActionActivator _activator;

        private AbstractIntervalAction _animation;

        public FeatureWidgetLabelAnimator(SceneObject label)
        {
            _label = label;
            _label0 = _label.FindById<SceneObject>("Label0");
            _label1 = _label.FindById<SceneObject>("Label1");
            _activator = new ActionActivator(label.FramePulse);
        }

        /// <summary>
        /// With two or more entries, only FirstLineState is used: A, B, C cycle as A→B, B→C, C→A.
        /// With exactly one entry, its first and second states alternate. With none, the animation
        /// is only a single action that hides both sub-labels.
        /// </summary>
        public void BuildAnimation(LabelVO[] labels)
        {
            string firstState = null;
            string lastState = null;

            List<AbstractIntervalAction> intervalActions = new List<AbstractIntervalAction>();

            // Each call replaces _animation, so callers stop the old animation before building a
            // new one.
            if (labels.Length > 1)
            {
                List<string> states = labels.Select(l => l.FirstLineState).ToList();

                for (int i = 0; i < states.Count; i++)
                {
                    if (i + 1 < states.Count)
                    {
                        intervalActions.Add(BuildTransitionAction(states[i], states[i + 1]));
                    }
                }
                // The closing transition from the last state back to the first is what makes the
                // repeat seamless.
                intervalActions.Add(BuildTransitionAction(states[states.Count - 1], states[0]));
            }
            else
            {
                foreach (var label in labels)
                {
                    if (lastState != null)
                    {
                        intervalActions.Add(BuildTransitionAction(lastState, label.FirstLineState));
                    }
                    else
                    {
                        firstState = label.FirstLineState;
                    }

                    intervalActions.Add(BuildTransitionAction(label.FirstLineState, label.SecondLineState));
                    lastState = label.SecondLineState;
                }

                // Reached only with one entry, where it adds the second→first transition, giving
                // first→second, then second→first, repeated.
                if (firstState != null && lastState != null)
                {
                    intervalActions.Add(BuildTransitionAction(lastState, firstState));
                }
            }

            if (intervalActions.Count > 0)
            {
                _animation = new RepeatInterval(new SequenceInterval(intervalActions));
            }
            else
            {
                _animation = new FuncIntervalAction(() =>
                {
                    _label0.StateMachine.SendEvent(new ParamEvent<string>("hide"));
                    _label1.StateMachine.SendEvent(new ParamEvent<string>("hide"));
                });
            }
        }

        /// <summary>
        /// LazyAction builds the sequence when the action runs rather than when it is declared, and
        /// each state event is preceded by "hide".
        /// </summary>
        private AbstractIntervalAction BuildTransitionAction(string fromState, string toState)
        {
            return new LazyAction(() =>
            {
                return new SequenceInterval(new List<AbstractIntervalAction>()
                {
                    new FuncIntervalAction(() =>
                {
                    _label0.StateMachine.SendEvent(new ParamEvent<string>("hide"));
                    _label0.StateMachine.SendEvent(new ParamEvent<string>(fromState));

                    _label1.StateMachine.SendEvent(new ParamEvent<string>("hide"));
                    _label1.StateMachine.SendEvent(new ParamEvent<string>(toState));
                }),
                new AnimationAction(_label, "anim"),
                new FuncIntervalAction(() =>
                {
                    _label0.StateMachine.SendEvent(new ParamEvent<string>("hide"));
                    _label0.StateMachine.SendEvent(new ParamEvent<string>(toState));
                    // Sending "static" to the parent label after "anim" leaves it at rest before
                    // the next transition starts.
                    _label.StateMachine.SendEvent(new ParamEvent<string>("static"));
                })});
            });
        }

        /// <summary>
        /// With no animation built, the activator is not started.
        /// </summary>
        public void Start()
        {
            if (_animation != null)
            {
                _activator.Action = _animation;
                _activator.Start();
            }

            _label.FramePulse.FramePulsate += _eventHandler;
        }

        private void _eventHandler(float obj)
        {

        }

        public void Stop()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("hide"));
            _label1.StateMachine.SendEvent(new ParamEvent<string>("hide"));

            _label.FramePulse.FramePulsate -= _eventHandler;

            // End is called on the activator here, and Dispose calls Stop on it in addition.
            _activator.End();
        }

        public void Dispose()
        {
            Stop();

            _activator?.Stop();
        }
    }
}
