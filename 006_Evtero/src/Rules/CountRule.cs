/*
 * Fires each time the inner rule has passed a set number of times: passing events are counted, and
 * Test returns true on the event that brings the count to the target.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Rules
{
    public class CountRule : AbstractRule, ICompositeRule
    {
        private readonly AbstractRule _rule;
        private readonly int _positiveTestCount;
        private int _currentCount;

        public CountRule(AbstractRule rule, int positiveTestCount)
        {
            _rule = rule;
            _positiveTestCount = positiveTestCount;
        }

        public override bool Test(Event ev)
        {
            // The count is cleared lazily at the start of the next call, so CurrentCount still
            // shows the target right after a hit; e.g. with target 2, events pass, fail, pass,
            // pass give counts 1, 1, 2 (true), 1.
            if (_currentCount == _positiveTestCount)
                _currentCount = 0;

            _currentCount += _rule.Test(ev) ? 1 : 0;
            return _currentCount == _positiveTestCount;
        }

        public override void Reset()
        {
            _currentCount = 0;
        }

        public int CurrentCount { get { return _currentCount; } }
        public int PositiveTestCount { get { return _positiveTestCount; } }
        public AbstractRule Rule { get { return _rule; } }

        public IReadOnlyList<AbstractRule> Rules { get { return new[] { _rule }; } }
    }
}
