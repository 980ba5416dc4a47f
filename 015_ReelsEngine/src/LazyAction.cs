/*
 * Defers creating an interval action until Begin, then runs it as its own step: each Update steps
 * the inner action and finishes when the inner action reports done.
 */
using System;
using Evtero.Actions.Interval;

namespace ReelsEngine
{
    public class LazyAction : AbstractIntervalAction
    {
        private AbstractIntervalAction action;
        private readonly Func<AbstractIntervalAction> actionFactory;

        public LazyAction(Func<AbstractIntervalAction> actionFactory)
        {
            this.actionFactory = actionFactory;
        }

        public override void Begin()
        {
            base.Begin();
            // A new inner action is built on every Begin, so a restart gets a fresh instance;
            // Update depends on Begin having run first.
            action = actionFactory();
            action.Begin();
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
            action.Step(lastupdatetime);
            return action.IsDone;
        }
    }
}
