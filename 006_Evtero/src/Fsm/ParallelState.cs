/*
 * Treats every child as active at once, so events, entering and exit reach all children. Only
 * transitions whose source and target are the same state are acted on. Each such state has at most
 * one TransitionContext, kept in a dictionary until the context's Released event removes it. Exit
 * interrupts every context still recorded.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Fsm
{
    public class ParallelState : BaseState
    {
        // Fields

        private readonly Dictionary<AbstractState, TransitionContext> _activeTransitionContext;


        // Constructors

        public ParallelState(int capacity = 0) : this(null, capacity)
        {
        }

        public ParallelState(BaseState parent, int capacity = 0) : base(parent, capacity)
        {
            _activeTransitionContext = new Dictionary<AbstractState, TransitionContext>();
        }


        // Methods

        public override IReadOnlyList<AbstractState> GetActiveStates()
        {
            return childs.All;
        }

        /// <summary>
        /// A transition between two different children is ignored here. If a self-transition fires
        /// while an earlier one for the same state is still recorded, the earlier context is
        /// interrupted and replaced.
        /// </summary>
        protected override void ProcessTriggeredTransitions(Event e, AbstractTransition transition)
        {
            AbstractState oldState = transition.SourceState;
            AbstractState newState = transition.TargetState;

            if (ReferenceEquals(newState, oldState))
            {
                TransitionContext ctx;
                _activeTransitionContext.TryGetValue(oldState, out ctx);
                if (ctx != null)
                {
                    ctx.DoInterrupt();
                }

                var context = new TransitionContext(transition);
                context.Released += c => _activeTransitionContext.Remove(c.TargetState);
                _activeTransitionContext[newState] = context;

                context.DoTrigger(e);
            }
        }


        protected override void OnExit(Event e)
        {
            // Children exit before the pending contexts are interrupted.
            base.OnExit(e);

            foreach (TransitionContext context in _activeTransitionContext.Values)
                context.DoInterrupt();
        }
    }
}
