/*
 * Toggles its state each time the inner rule passes and returns the new state; the inner rule is
 * tested on every event, e.g. pass, fail, pass yields true, true, false.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Rules
{
    public class TriggerRule : AbstractRule, ICompositeRule
    {
        private readonly AbstractRule _rule;
        private bool _test;

        public TriggerRule(AbstractRule rule)
        {
            _rule = rule;
            _test = false;
        }

        public override bool Test(Event ev)
        {
            return _test = _rule.Test(ev) ? !_test : _test;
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
