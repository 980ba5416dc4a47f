/*
 * Keeps a text log of each scene object's state machine activity: events posted on the root state,
 * plus entry into and exit from every state in its tree. StartListening attaches one listener per
 * object, every per-state listener appends to that listener's shared list, and GetChangesIn drains
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Communicator.Core;
using Evtero;
using Evtero.Events;
using Evtero.Fsm;
using Evtero.Scene.V2;

namespace Communicator.Listener
{
    using ChangeList = List<SceneObjectStateChange>;

    public static class StateListenerManager
    {
        /// <summary>
        /// Changes is shared with every StateListener created here, so entries appear in the order
        /// the events fire.
        /// </summary>
        public class StateMachineListener : IDisposable
        {
            private readonly BaseState _sm;
            public readonly ChangeList Changes = new ChangeList();
            private readonly List<StateListener> _listeners = new List<StateListener>();

            public StateMachineListener(SceneObject so)
            {
                _sm = so.StateMachine;
                _sm.EventPosted += OnEventPosted;
                SubscribeSelfAndChildren(_sm);
            }

            /// <summary>
            /// Walks depth-first, parent before children, over the tree as it stands at
            /// construction, so states added later get no listener.
            /// </summary>
            private void SubscribeSelfAndChildren(AbstractState sm)
            {
                _listeners.Add(new StateListener(sm, Changes));

                foreach (var c in sm.Children)
                    SubscribeSelfAndChildren(c);
            }

            private void OnEventPosted(Event @event)
            {
                Changes.Add(new SceneObjectStateChange {Text = $"[{_sm.Id}] Post '{@event}'"});
            }

            /// <summary>
            /// Unhooks the root event and every per-state listener, so no state writes into Changes
            /// afterwards.
            /// </summary>
            public void Dispose()
            {
                _sm.EventPosted -= OnEventPosted;

                foreach (var l in _listeners)
                    l.Dispose();
                _listeners.Clear();
            }
        }

        /// <summary>
        /// With weak keys, a listener can be collected along with its scene object rather than
        /// being kept alive by this table.
        /// </summary>
        public static ConditionalWeakTable<SceneObject, StateMachineListener> StateChanges =
            new ConditionalWeakTable<SceneObject, StateMachineListener>();

        public static void StartListening(SceneObject so)
        {
            // Skips objects that have no state machine or are already registered, which also keeps
            // Add from throwing on a duplicate key.
            if (so.StateMachine != null && !StateChanges.TryGetValue(so, out var l))
                StateChanges.Add(so, new StateMachineListener(so));
        }

        /// <summary>
        /// Returns a copy and clears the list, so each change is reported once; an object that was
        /// never registered yields an empty array.
        /// </summary>
        public static SceneObjectStateChange[] GetChangesIn(SceneObject so)
        {
            if (StateChanges.TryGetValue(so, out var l))
            {
                var result = l.Changes.ToArray();
                l.Changes.Clear();
                return result;
            }

            return new SceneObjectStateChange[0];
        }
    }

    internal class StateListener : IDisposable
    {
        private readonly AbstractState _sm;
        private readonly ChangeList _changeList;

        public StateListener(AbstractState sm, ChangeList changeList)
        {
            _sm = sm;
            _changeList = changeList;
            sm.Entered += OnEntered;
            sm.Exited += OnExited;
        }

        private void OnExited()
        {
            _changeList.Add(new SceneObjectStateChange {Text = $"[{_sm.Id}] Exited"});
        }

        private void OnEntered()
        {
            _changeList.Add(new SceneObjectStateChange {Text = $"[{_sm.Id}] Entered"});
        }

        public void Dispose()
        {
            _sm.Entered -= OnEntered;
            _sm.Exited -= OnExited;
        }
    }
}
