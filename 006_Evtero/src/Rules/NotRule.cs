/*
 * Inverts the inner rule's result for each event; Rules builds a new one-element array holding the
 * inner rule on every read.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Rules
{
    public class NotRule : AbstractRule, ICompositeRule
    {
        private readonly AbstractRule _rule;

        public NotRule(AbstractRule rule)
        {
            _rule = rule;
        }

        public override bool Test(Event ev)
        {
            return !_rule.Test(ev);
        }

        public AbstractRule Rule { get { return _rule; } }

        public IReadOnlyList<AbstractRule> Rules { get { return new[] { _rule }; } }
    }
}
