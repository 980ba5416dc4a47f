using System.Collections.Generic;
using Evtero;
using Evtero.Actions;
using ReelsEngine;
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

        [Fact]
        public void LineAnimationsOverAWildRunToTheEndWithoutAWildActivator()
        {
            using (var reels = new Reels())
            {
                var summary = new AnimationLinesDataItem();
                var line = new AnimationLinesDataItem();
                line.LinesBatch.Add(reels.LineModel.GetLine(0));
                line.IconsBatch.AddRange(new[] { new IconIndex(0, 1, 9, false), new IconIndex(1, 1, 8, false), new IconIndex(2, 1, 7, false) });
                var view = new List<List<int>> { new List<int> { 7, 9, 8 }, new List<int> { 9, 8, 7 }, new List<int> { 8, 7, 9 } };
                var plan = ActionPlans.Line.StartLineAnimations(reels.Engine, reels.Lines, new AnimationLinesData { summary, line }, "win",
                    reels.BlinkDuration, reels.BlinkIterations, new List<int> { 9 }, new BaseWildEnumerator(1), view);

                new ActionActivator(reels.Game.FramePulse, plan).Start();

                Assert.True(reels.RunUntil(() => plan.IsDone));
            }
        }
    }
}
