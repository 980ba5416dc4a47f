/*
 * Combines child rules with logical AND and stops at the first child that fails, so later
 * children, including stateful ones, are not tested for that event; with no children, Test returns
 * true.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Rules
{
    public class AllRule : AbstractRule, ICompositeRule
    {
        private readonly AbstractRule[] _rules;

        public AllRule(params AbstractRule[] rules)
        {
            _rules = rules;
        }

        public override bool Test(Event ev)
        {
            for (var i = 0; i < _rules.Length; ++i)
            {
                if (!_rules[i].Test(ev)) return false;
            }
            return true;
        }

        public IReadOnlyList<AbstractRule> Rules { get { return _rules; } }
    }
}
