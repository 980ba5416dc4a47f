/*
 * Passes only on the first event that the inner rule accepts and fails on every later event until
 * Reset, because once the latch is set the inner rule is no longer tested.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Rules
{
    public class SwitchOffRule : AbstractRule, ICompositeRule
    {
        private readonly AbstractRule _rule;
        private bool _test;
        public SwitchOffRule(AbstractRule rule)
        {
            _rule = rule;
            _test = false;
        }

        public override bool Test(Event ev)
        {
            return !_test && (_test = _rule.Test(ev));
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
