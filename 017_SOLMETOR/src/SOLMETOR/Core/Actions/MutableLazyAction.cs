/*
 * Collects interval actions into an ordered sequence and a parallel group, then runs both side by
 * side as one interval action. Registering only fills the two collections. Begin calls the
 * factory, which builds a Parallel of two LazyActions; their delegates read the collections, and
 * the sequence is sorted by key. Update steps that built action and reports its IsDone, and End
 * ends it once Begin has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero.Actions;
using Evtero.Actions.Interval;
using ReelsEngine;

namespace SOLMETOR.Core.Actions
{
    public class MutableLazyAction : AbstractIntervalAction
    {
        public MutableLazyAction()
        {
            actionFactory = GenerateActionFactory();
        }

        private readonly Dictionary<int, AbstractIntervalAction> _sequence = new Dictionary<int, AbstractIntervalAction>();
        private readonly List<AbstractIntervalAction> _parallel = new List<AbstractIntervalAction>();
        private AbstractIntervalAction action;
        private Func<AbstractIntervalAction> actionFactory;

        /// <summary>
        /// A taken order is bumped upward until a free one is found: registering at 0 while 0 and 1
        /// are taken stores the action at 2.
        /// </summary>
        public void RegisterActionIntoSequence(AbstractIntervalAction action, int order)
        {
            while (_sequence.ContainsKey(order))
            {
                order++;
            }

            _sequence.Add(order, action);
        }

        public void RegisterActionIntoParallel(AbstractIntervalAction action)
        {
            _parallel.Add(action);
        }

        protected Func<AbstractIntervalAction> GenerateActionFactory()
        {
            return () => new Parallel(GetSequenceActions(), GetParallelActions()).AsInterval();
        }

        protected AbstractIntervalAction GetParallelActions()
        {
            // An empty group becomes one EmptyIntervalAction, so Parallel and Sequence are never
            // built without children.
            return new LazyAction(() => new Parallel(_parallel.Count == 0 ? new[] { new EmptyIntervalAction() } : _parallel.ToArray()).AsInterval());
        }

        protected AbstractIntervalAction GetSequenceActions()
        {
            return new LazyAction(() =>
            {
                var a = _sequence.OrderBy(x => x.Key).Select(i => i.Value).ToArray();
                a = a.Length == 0 ? new[] { new EmptyIntervalAction() } : a;
                return new Sequence(a).AsInterval();
            });
        }

        public override void Begin()
        {
            base.Begin();
            // The combined action is rebuilt on each Begin, so actions registered before a later
            // Begin are included.
            action = actionFactory();
            this.action.Begin();
        }

        public override void End()
        {
            if (action != null)
            {
                action.End();
            }
            base.End();
        }

        protected override bool Update(float elapsedtime, float lastupdatetime)
        {
            this.action.Step(lastupdatetime);
            return action.IsDone;
        }
    }
}
