/*
 * Carries a frame's total and elapsed time as public fields. Zero is one shared instance with both
 * values at zero.
 */
using System;

namespace Evtero
{
    public class GameTime
    {
        public TimeSpan TotalTime;
        public TimeSpan ElapsedTime;

        public GameTime(TimeSpan totalTime, TimeSpan elapsedTime)
        {
            this.TotalTime = totalTime;
            this.ElapsedTime = elapsedTime;
        }

        public static readonly GameTime Zero = new GameTime(TimeSpan.Zero, TimeSpan.Zero);
    }
}
