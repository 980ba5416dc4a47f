/*
 * Keeps one child active at a time, or none when there is no initial state. Entering activates the
 * initial state, which defaults to the first child added. A fired transition swaps its source for
 * its target in the active list. At most one TransitionContext is tracked: a new transition
 * interrupts the previous one, and exit interrupts it and clears the list.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Fsm
{
    public class ExclusiveState : BaseState
    {
        // Fields

        private readonly List<AbstractState> _activeState;
        /// <summary>
        /// The context's Released event sets this back to null. It is also interrupted when a newer
        /// transition starts or on exit.
        /// </summary>
        private TransitionContext _activeContext;

        private AbstractState _initialState;


        // Constructors

        public ExclusiveState(int capacity = 0) : this(null, capacity)
        {
        }

        public ExclusiveState(BaseState parent, int capacity = 0) : base(parent, capacity)
        {
            _activeState = new List<AbstractState>(1);

            childs.ComponentAdded += OnChildrenAdded;
        }


        // Properties

        public AbstractState InitialState
        {
            get { return _initialState; }

            // The value must be null or a direct child of this state, otherwise
            // InvalidOperationException is thrown.
            set
            {
                _initialState = value;

                if (_initialState != null && !ReferenceEquals(_initialState.ParentState, this))
                    throw new System.InvalidOperationException();
            }
        }


        // Methods

        private void OnChildrenAdded(AbstractState obj)
        {
            // Only the first child added becomes the default. Writing the field directly means the
            // setter's parent check is not run.
            if (_initialState == null)
                _initialState = obj;
        }


        protected override void ProcessTriggeredTransitions(Event e, AbstractTransition transition)
        {
            // Transitions with a null target are ignored. Example: with active list [A], a
            // transition from A to B makes the list [B] before the new context is triggered.
            AbstractState oldState = transition.SourceState;
            AbstractState newState = transition.TargetState;

            if (newState != null)
            {
                if (_activeContext != null)
                {
                    _activeContext.DoInterrupt();
                }

                var context = new TransitionContext(transition);
                context.Released += cxt => _activeContext = null;
                _activeContext = context;

                _activeState.Remove(oldState);
                _activeState.Add(newState);

                context.DoTrigger(e);
            }
        }


        public override IReadOnlyList<AbstractState> GetActiveStates()
        {
            return _activeState;
        }


        protected override void OnEntering(Event e)
        {
            // The initial state is added before base.OnEntering, so the base enters it.
            if (_initialState != null)
                _activeState.Add(_initialState);

            base.OnEntering(e);
        }

        protected override void OnExit(Event e)
        {
            // Children exit first. Then any running transition is interrupted and the list is
            // emptied, so the next entering starts again from the initial state.
            base.OnExit(e);
            if (_activeContext != null)
                _activeContext.DoInterrupt();
            _activeState.Clear();
        }
    }
}
