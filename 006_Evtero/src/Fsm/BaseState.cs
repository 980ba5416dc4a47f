/*
 * A composite state that owns child states and the transitions leaving itself. SendEvent passes an
 * event depth-first through the active children. It then checks each active child's transitions
 * and hands the chosen one to the subclass's ProcessTriggeredTransitions; subclasses also decide
 * which children are active. The entering, entered and exit hooks cascade to the active children,
 * and Start, Stop and Restart drive the whole subtree from here. IsFinished caches a true result
 * until the next exit.
 */
using System;
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Events;

namespace Evtero.Fsm
{
    public abstract class BaseState : AbstractState, IEventListener
    {
        /// <summary>
        /// AbstractTransition.SourceState keeps this list in step; register transitions through
        /// AddTransition rather than adding them here.
        /// </summary>
        internal readonly List<AbstractTransition> transitions;

        /// <summary>
        /// AbstractState.ParentState keeps this collection in step.
        /// </summary>
        protected internal readonly ComponentCollection<AbstractState> childs;

        private State _state;
        /// <summary>
        /// Holds the cached true result of IsFinished and is cleared on exit. While it is true,
        /// SendEvent ignores every event.
        /// </summary>
        private bool _isFinished;


        // Constructors

        protected BaseState(BaseState parent, int capacity = 0) : base(parent)
        {
            transitions = new List<AbstractTransition>();
            childs = new ComponentCollection<AbstractState>(capacity);
        }


        // Properties

        public event Action<Event> EventPosted;


        // Methods
        public void AddTransition(AbstractTransition transition)
        {
            // A null transition is ignored. Otherwise the SourceState setter registers it here and
            // removes it from any previous source.
            if (transition != null)
                transition.SourceState = this;
        }

        /// <summary>
        /// Only this state's own transitions are searched, not those of its children.
        /// </summary>
        public List<AbstractTransition> FindTransitionById(string id)
        {
            var list = new List<AbstractTransition>();
            for (int i = 0; i < transitions.Count; ++i)
            {
                if (transitions[i].Id == id)
                    list.Add(transitions[i]);
            }
            return list;
        }

        /// <summary>
        /// Returns the first transition with this id that is a T, skipping matches of other types.
        /// </summary>
        public T FindTransitionById<T>(string id) where T : class
        {
            List<AbstractTransition> list = FindTransitionById(id);
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] is T)
                    return list[i] as T;
            }
            return null;
        }

        public List<T> FindAllTransitionsById<T>(string id) where T : class
        {
            var list = new List<T>();
            FindAllTransitionsById(id, list);
            return list;
        }

        /// <summary>
        /// Collects this state's matching transitions first, then recurses into each BaseState
        /// child in child order.
        /// </summary>
        public void FindAllTransitionsById<T>(string id, ICollection<T> collection) where T : class
        {
            int j = transitions.Count;
            for (int i = 0; i < j; ++i)
            {
                AbstractTransition t = transitions[i];
                if (t.Id == id && t is T)
                    collection.Add(t as T);
            }

            IReadOnlyList<AbstractState> l = childs.All;
            for (int i = 0; i < l.Count; ++i)
            {
                var b = l[i] as BaseState;
                if (b != null)
                    b.FindAllTransitionsById(id, collection);
            }
        }


        public override IReadOnlyList<AbstractState> Children
        {
            get { return childs.All; }
        }

        public IReadOnlyList<AbstractTransition> Transitions
        {
            get { return transitions; }
        }

        public bool BlockEvents { get; set; }


        /// <summary>
        /// Each active child that is a BaseState receives the event itself first, so the deepest
        /// states react before their parents. Then every transition of that child is tested. A
        /// match counts only if its source and target are both direct children of this state, and
        /// the last such match in list order wins. Example: if t1 and t2 both match, only t2 is
        /// processed.
        /// </summary>
        public void SendEvent(Event e)
        {
            if (BlockEvents || _isFinished)
                return;

            IReadOnlyList<AbstractState> activeStates = GetActiveStates();
            for (int i = 0; i < activeStates.Count; ++i)
            {
                var baseState = activeStates[i] as BaseState;
                if (baseState != null)
                {
                    baseState.SendEvent(e);

                    IReadOnlyList<AbstractTransition> transitions = baseState.transitions;
                    AbstractTransition triggered = null;
                    for (int j = 0; j < transitions.Count; ++j)
                    {
                        AbstractTransition trans = transitions[j];
                        // EventTest is called on every transition rather than stopping at the
                        // first match, so each rule sees the event.
                        if (trans.EventTest(e))
                            if (ReferenceEquals(trans.SourceState.ParentState, this) &&
                                ReferenceEquals(trans.TargetState.ParentState, this))
                                triggered = trans;
                    }

                    if (triggered != null)
                        ProcessTriggeredTransitions(e, triggered);
                }
            }

            // This is raised only after dispatch and transition processing are done.
            if (EventPosted != null)
                EventPosted(e);
        }


        /// <summary>
        /// With no active children the result is false. Otherwise it is true only when every active
        /// child is finished, and a true result is cached. Example: an ExclusiveState whose active
        /// child is a FinalState reports true.
        /// </summary>
        public override bool IsFinished()
        {
            if (!_isFinished)
            {
                IReadOnlyList<AbstractState> activeStates = GetActiveStates();
                if (activeStates.Count == 0)
                    return false;

                for (int i = 0; i < activeStates.Count; ++i)
                {
                    if (!activeStates[i].IsFinished())
                        return false;
                }

                _isFinished = true;
            }

            return true;
        }


        public abstract IReadOnlyList<AbstractState> GetActiveStates();

        protected abstract void ProcessTriggeredTransitions(Event e, AbstractTransition transition);


        /// <summary>
        /// Transitions are reset before the children are entered, so rule state from an earlier
        /// activation does not carry over.
        /// </summary>
        protected override void OnEntering(Event e)
        {
            for (int i = 0; i < transitions.Count; ++i)
                transitions[i].Reset();
            IReadOnlyList<AbstractState> activeStates = GetActiveStates();
            for (int i = 0; i < activeStates.Count; ++i)
                activeStates[i].DoEntering(e);
        }

        protected override void OnEntered(Event e)
        {
            IReadOnlyList<AbstractState> activeStates = GetActiveStates();
            for (int i = 0; i < activeStates.Count; ++i)
                activeStates[i].DoEnter(e);
        }

        protected override void OnExit(Event e)
        {
            IReadOnlyList<AbstractState> activeStates = GetActiveStates();
            for (int i = 0; i < activeStates.Count; ++i)
                activeStates[i].DoExit(e);

            // The flag is cleared after the children exit, so the next activation recomputes
            // completion.
            _isFinished = false;
        }


        /// <summary>
        /// Calling Start while running does nothing. Entering and entered are both driven with a
        /// null event.
        /// </summary>
        public void Start()
        {
            if (_state == Fsm.State.Running)
                return;

            _state = Fsm.State.Running;
            DoEntering(null);
            DoEnter(null);
        }

        /// <summary>
        /// Calling Stop when not running does nothing; exit is driven with a null event.
        /// </summary>
        public void Stop()
        {
            if (_state == Fsm.State.NotRunning)
                return;

            _state = Fsm.State.NotRunning;
            DoExit(null);
        }

        public void Restart()
        {
            Stop();
            Start();
        }
    }
}
