using System.Collections.Generic;
using Evtero.Actions;
using Evtero.Actions.Interval;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    /// <summary>
    /// Collects actions, delays and callbacks in the order they are added and plays them as one
    /// sequence.
    /// </summary>
    public class SequenceBuilder
    {
        private readonly List<AbstractIntervalAction> _actions = new List<AbstractIntervalAction>();

        public SequenceInterval SequenceInterval => new SequenceInterval(_actions);

        public SequenceBuilder Action(System.Action action)
        {
            _actions.Add(new FuncIntervalAction(action));
            return this;
        }

        public SequenceBuilder Delay(int milliseconds)
        {
            _actions.Add(new EmptyIntervalAction { DurationInMilliseconds = milliseconds });
            return this;
        }

        public SequenceBuilder Run(AbstractIntervalAction action)
        {
            _actions.Add(action);
            return this;
        }
    }
}
