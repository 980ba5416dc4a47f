using Evtero.Actions.Interval;

namespace Evtero.Ext
{
    public static class ActionExtensions
    {
        public static T WithDuration<T>(this T action, int durationInMilliseconds) where T : AbstractIntervalAction
        {
            action.DurationInMilliseconds = durationInMilliseconds;
            return action;
        }
    }
}
