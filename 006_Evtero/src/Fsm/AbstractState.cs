/*
 * Each state is a node in a tree of states. The ParentState setter keeps the parent's child
 * collection in step with the node. A parent BaseState drives DoEntering, DoEnter and DoExit, and
 * DoFinish carries completion up toward the root. The two entering steps each start an optional
 * interval action through one shared ActionActivator, call the subclass hook, then record Status
 * and raise their event; DoExit ends that activator. FramePulse walks up the parent chain, while
 * the id lookups walk down through Children.
 */
using System;
using System.Collections.Generic;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Events;

namespace Evtero.Fsm
{
    public abstract class AbstractState
    {
        /// <summary>
        /// Every leaf returns this shared list from Children, so leaves allocate no list of their
        /// own.
        /// </summary>
        private static readonly IReadOnlyList<AbstractState> EmptyChildsList = new List<AbstractState>(0);


        // Fields

        private ActionActivator _activator;
        /// <summary>
        /// A null value means the pulse is inherited from the nearest ancestor that has one.
        /// </summary>
        private IFramePulse _framePulse;
        private BaseState _parentState;
        private StateStatus _stateStatus;

        public AbstractIntervalAction EnteringAction;
        public AbstractIntervalAction EnterAction;

        public string Id;


        // Contructors

        protected AbstractState(BaseState parent)
        {
            ParentState = parent;
        }


        // Properties

        public IFramePulse FramePulse
        {
            // Returns the first non-null pulse found from this state upward, or null if no state
            // on the chain has one. Example: the root holds pulse P and its child and grandchild
            // hold none, so the grandchild returns P.
            get
            {
                IFramePulse framePulse = _framePulse;
                AbstractState state = this;
                while (framePulse == null && state != null)
                {
                    framePulse = state._framePulse;
                    state = state.ParentState;
                }

                return framePulse;
            }
            set { _framePulse = value; }
        }

        public AbstractState Root
        {
            get
            {
                AbstractState r = this;
                while (r._parentState != null)
                    r = r._parentState;
                return r;
            }
        }

        public BaseState ParentState
        {
            get { return _parentState; }

            // Assigning the current parent again does nothing. Otherwise the state leaves the old
            // parent's children with ComponentRemoveMode.Deinitialize and joins the new parent's,
            // and only after that is the field updated; null detaches it.
            set
            {
                if (!ReferenceEquals(value, _parentState))
                {
                    if (_parentState != null)
                        _parentState.childs.Remove(this, ComponentRemoveMode.Deinitialize);

                    if (value != null)
                        value.childs.Add(this);

                    _parentState = value;
                }
            }
        }

        public StateStatus Status
        {
            get { return _stateStatus; }
        }


        // Methods

        public event Action Entering;
        public event Action Entered;
        public event Action Exited;
        public event Action Finished;

        public abstract bool IsFinished();

        protected abstract void OnEntering(Event e);

        protected abstract void OnEntered(Event e);

        protected abstract void OnExit(Event e);


        /// <summary>
        /// The activator is created on first use from the FramePulse resolved at that moment, and
        /// EnterAction reuses it. Status changes only after OnEntering, so during the hook it still
        /// holds the previous value.
        /// </summary>
        public void DoEntering(Event e)
        {
            if (EnteringAction != null)
            {
                if (_activator == null)
                    _activator = new ActionActivator(FramePulse);
                _activator.Action = EnteringAction;
                _activator.Start();
            }

            OnEntering(e);

            _stateStatus = StateStatus.Entering;
            if (Entering != null)
                Entering();
        }

        public void DoEnter(Event e)
        {
            if (EnterAction != null)
            {
                if (_activator == null)
                    _activator = new ActionActivator(FramePulse);
                _activator.Action = EnterAction;
                _activator.Start();
            }

            OnEntered(e);

            _stateStatus = StateStatus.Entered;
            if (Entered != null)
                Entered();
        }

        /// <summary>
        /// The activator is ended whenever one exists, even if neither action is currently set.
        /// </summary>
        public void DoExit(Event e)
        {
            if (_activator != null)
                _activator.End();

            OnExit(e);

            _stateStatus = StateStatus.Exited;
            if (Exited != null)
                Exited();
        }

        /// <summary>
        /// Finished fires here only if this state reports finished. The call always continues to
        /// the parent, so each ancestor re-checks its own IsFinished up to the root.
        /// </summary>
        public void DoFinish()
        {
            if (IsFinished() && Finished != null)
                Finished();
            if (ParentState != null)
                ParentState.DoFinish();
        }


        /// <summary>
        /// Only the first state found in search order is cast. If it is not a T the result is null,
        /// even when a later state with the same id is a T.
        /// </summary>
        public T FindStateById<T>(string id) where T : class
        {
            return FindStateById(id) as T;
        }

        public List<T> FindAllStatesById<T>(string id) where T : class
        {
            var list = new List<T>();
            FindAllStatesById(id, list);
            return list;
        }

        /// <summary>
        /// Searches in pre-order: this state first, then each child's subtree in Children order,
        /// stopping at the first match. Ids are compared with string equality, so a null id matches
        /// a state whose Id is null.
        /// </summary>
        public AbstractState FindStateById(string id)
        {
            AbstractState r = Id == id ? this : null;
            if (r == null)
            {
                IReadOnlyList<AbstractState> l = Children;
                for (int i = 0; i < l.Count; ++i)
                {
                    r = l[i].FindStateById(id);
                    if (r != null)
                        break;
                }
            }

            return r;
        }

        /// <summary>
        /// Appends, in pre-order, every state in this subtree (this one included) whose Id equals
        /// id and which is a T; the caller's collection is not cleared.
        /// </summary>
        public void FindAllStatesById<T>(string id, ICollection<T> collection) where T : class
        {
            var s = this as T;
            if (Id == id && s != null)
                collection.Add(s);

            IReadOnlyList<AbstractState> l = Children;
            for (int i = 0; i < l.Count; ++i)
            {
                AbstractState c = l[i];
                c.FindAllStatesById(id, collection);
            }
        }


        public virtual IReadOnlyList<AbstractState> Children
        {
            get { return EmptyChildsList; }
        }
    }
}
