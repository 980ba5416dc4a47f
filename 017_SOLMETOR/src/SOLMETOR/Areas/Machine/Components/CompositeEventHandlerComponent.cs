/*
 * Runs a chain of event handlers against spin responses when a chosen state machine event fires.
 * Subclasses configure it fluently. Subscribe supplies how to attach and detach a callback on the
 * state machine. WithHandler adds handler components resolved from the factory. ResumeStateMachine
 * asks for the machine to be resumed after the chain. OnStart attaches Handle and OnStop detaches
 * it, so Subscribe must be called before the component starts.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.States;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.Machine.Components
{
    internal class CompositeEventHandlerComponent : SlotComponentBase
    {
        private readonly ComponentFactory _componentFactory;
        /// <summary>
        /// Handlers run in the order they were added.
        /// </summary>
        readonly List<IEventHandler> _handlers = new List<IEventHandler>();

        private System.Action<GameStateMachine<SpinResponseEx>, StateParamedAction<SpinResponseEx>> _subscribe;
        private System.Action<GameStateMachine<SpinResponseEx>, StateParamedAction<SpinResponseEx>> _unsubscribe;
        private bool _resumeStateMachine;

        public CompositeEventHandlerComponent(ComponentFactory componentFactory)
        {
            _componentFactory = componentFactory;
        }

        public CompositeEventHandlerComponent Subscribe(System.Action<GameStateMachine<SpinResponseEx>, StateParamedAction<SpinResponseEx>> subscribe,
                                                        System.Action<GameStateMachine<SpinResponseEx>, StateParamedAction<SpinResponseEx>> unsubscribe)
        {
            _subscribe = subscribe;
            _unsubscribe = unsubscribe;
            return this;
        }

        public CompositeEventHandlerComponent WithHandler<T>() where T : SlotComponentBase, IEventHandler
        {
            // Unregistered handler types are skipped silently, so the chain may hold fewer
            // handlers than were requested.
            if (_componentFactory.IsRegistered<T>())
            {
                _handlers.Add(_componentFactory.Create<T>());
            }
            return this;
        }

        public CompositeEventHandlerComponent ResumeStateMachine()
        {
            _resumeStateMachine = true;
            return this;
        }

        protected override void OnStart()
        {
            // The same Handle delegate is passed to attach and to detach.
            _subscribe(StateMachine, Handle);
        }

        protected override void OnStop()
        {
            _unsubscribe(StateMachine, Handle);
        }

        /// <summary>
        /// Declared async void, so the event source cannot await the chain. Each handler is awaited
        /// before the next one starts.
        /// </summary>
        protected virtual async void Handle(SpinResponseEx current, SpinResponseEx previous)
        {
            foreach (var handler in _handlers)
            {
                // A stop request ends the chain early, but the resume below still runs if it was
                // requested.
                if (StopToken.IsCancellationRequested)
                {
                    break;
                }

                await handler.HandleEvent(current, previous);
            }

            // The resume happens only after every awaited handler has completed.
            if (_resumeStateMachine)
            {
                StateMachine.Resume();
            }
        }
    }
}
