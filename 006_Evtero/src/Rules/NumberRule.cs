/*
 * Passes when exactly PositiveRulesNumber children pass, not at least that many, and tests every
 * child for each event with no early exit, so stateful children all advance.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Rules
{
    public class NumberRule : AbstractRule, ICompositeRule
    {
        private readonly AbstractRule[] _rules;
        private readonly int _positiveRulesNumber;

        public NumberRule(int positiveRulesNumber, params AbstractRule[] rules)
        {
            _rules = rules;
            _positiveRulesNumber = positiveRulesNumber;
        }

        public override bool Test(Event ev)
        {
            var testCount = 0;
            for (var i = 0; i < _rules.Length; ++i)
            {
                testCount += _rules[i].Test(ev) ? 1 : 0;
            }

            // E.g. with three children and a target of 2, results true, true, true give a count of
            // 3 and the rule fails.
            return _positiveRulesNumber == testCount;
        }

        public int PositiveRulesNumber { get { return _positiveRulesNumber; } }

        public IReadOnlyList<AbstractRule> Rules { get { return _rules; } }
    }
}
