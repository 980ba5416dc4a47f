/*
 * Latches on: fails until the inner rule first passes, then returns true for every later event
 * without testing the inner rule again, until Reset clears the latch.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Rules
{
    public class SwitchOnRule : AbstractRule, ICompositeRule
    {
        private readonly AbstractRule _rule;
        private bool _test;

        public SwitchOnRule(AbstractRule rule)
        {
            _rule = rule;
            _test = false;
        }

        public override bool Test(Event ev)
        {
            return _test || (_test = _rule.Test(ev));
        }

        public override void Reset()
        {
            _test = false;
        }

        public bool CurrentState { get { return _test; } }
        public AbstractRule Rule { get { return _rule; } }

        public IReadOnlyList<AbstractRule> Rules { get { return new[] { _rule }; } }
    }
}
