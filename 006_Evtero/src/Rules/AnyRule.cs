/*
 * Combines child rules with logical OR and returns at the first child that passes, so later
 * children are not tested for that event; with no children, Test returns false.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Rules
{
    public class AnyRule : AbstractRule, ICompositeRule
    {
        private readonly AbstractRule[] _rules;

        public AnyRule(params AbstractRule[] rules)
        {
            _rules = rules;
        }

        public override bool Test(Event ev)
        {
            for (var i = 0; i < _rules.Length; ++i)
            {
                if (_rules[i].Test(ev)) return true;
            }
            return false;
        }

        public IReadOnlyList<AbstractRule> Rules { get { return _rules; } }
    }
}
