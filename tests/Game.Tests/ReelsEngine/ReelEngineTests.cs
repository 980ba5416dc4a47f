using System.Collections.Generic;
using Evtero;
using Evtero.Actions;
using ReelsEngine.BaseGame;
using Xunit;

namespace Game.Tests.ReelsEngine
{
    public class ReelEngineTests
    {
        [Fact]
        public void EachReelStopsOnTheGivenSymbolsAfterItsStopDelay()
        {
            using (var reels = new Reels())
            {
                var spin = ActionPlans.Spin.SpinStart(reels.Engine, reels.SpinStartDelay, new Vector2D(0, reels.SpinSpeed), reels.AccelerationDuration);
                new ActionActivator(reels.Game.FramePulse, spin).Start();
                Assert.True(reels.RunUntil(() => spin.IsDone));

                var view = new List<List<int>> { new List<int> { 1, 2, 3 }, new List<int> { 2, 3, 4 }, new List<int> { 3, 4, 5 } };
                var start = reels.Frames;
                var stoppedAfter = new int[3];
                reels.Engine.ReelStoped += reel => stoppedAfter[reel] = (reels.Frames - start) * Reels.FrameMs;
                var stop = ActionPlans.Spin.RegularSpinStop(reels.Engine, reels.SpinStopDelay, view, reels);
                new ActionActivator(reels.Game.FramePulse, stop).Start();
                Assert.True(reels.RunUntil(() => stop.IsDone));

                for (var reel = 0; reel < 3; reel++)
                {
                    Assert.True(stoppedAfter[reel] >= (reel + 1) * reels.SpinStopDelay, $"reel {reel} stopped after {stoppedAfter[reel]} ms");
                    Assert.Equal(view[reel], reels.Shown(reel));
                }
            }
        }
    }
}
