using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Evtero.Actions;
using Evtero.Actions.Interval;

namespace ReelsEngine.BaseGame
{
    /// <summary>
    /// A sequence of plan steps, some tagged with an id by WithId. With loop set it starts over
    /// after its last step.
    /// </summary>
    public class EditableSequenceInterval : SequenceInterval
    {
        private readonly bool _loop;

        public EditableSequenceInterval(IReadOnlyList<AbstractIntervalAction> actions, bool loop)
            : base(actions)
        {
            _loop = loop;
        }

        protected override bool Update(float elapsedtime, float lastupdatetime)
        {
            if (!base.Update(elapsedtime, lastupdatetime))
            {
                return false;
            }
            if (_loop)
            {
                Begin();
                return false;
            }
            return true;
        }
    }

    public static class ActionIdExtensions
    {
        private static readonly ConditionalWeakTable<AbstractAction, string> Ids = new ConditionalWeakTable<AbstractAction, string>();

        public static T WithId<T>(this T action, string id) where T : AbstractAction
        {
            Ids.AddOrUpdate(action, id);
            return action;
        }
    }
}
