using Evtero.Actions.Interval;

namespace ReelsEngine.BaseGame
{
    /// <summary>
    /// Waits until Skip is set. Begin leaves Skip as it is, so a wait skipped before it starts
    /// finishes on its first Step.
    /// </summary>
    public class WaitAction : AbstractIntervalAction
    {
        public bool Skip;

        protected override bool Update(float elapsedtime, float lastupdatetime)
        {
            return Skip;
        }
    }
}
