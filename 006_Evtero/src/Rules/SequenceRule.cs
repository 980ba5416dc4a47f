/*
 * Passes when its child rules pass in order across successive events: each event is tested only
 * against the child at the current index, which advances on a pass and stays put on a fail.
 */
using System.Collections.Generic;
using Evtero.Events;

namespace Evtero.Rules
{
    public class SequenceRule : AbstractRule, ICompositeRule
    {
        #region Fields : 

        private readonly AbstractRule[] _rules;
        private int _currentTestIndex;

        #endregion

        ///-------

        #region Constructors : 

        public SequenceRule(params AbstractRule[] rules)
        {
            _rules = rules;
        }

        #endregion

        ///-------

        #region AbstractRule : 

        public override bool Test(Event ev)
        {
            // After a completed sequence the index wraps to zero on the next call, so a new
            // sequence can begin; with rules A, B, events A, X, B give false, false, true.
            if (_currentTestIndex == _rules.Length)
                _currentTestIndex = 0;

            _currentTestIndex += _rules[_currentTestIndex].Test(ev) ? 1 : 0;
            return _currentTestIndex == _rules.Length;
        }

        public override void Reset()
        {
            _currentTestIndex = 0;
        }

        #endregion

        ///-------

        #region CompositeRule : 

        public int CurrentTestIndex { get { return _currentTestIndex; } }

        public IReadOnlyList<AbstractRule> Rules
        {
            get { return _rules; }
        }

        #endregion
    }
}
