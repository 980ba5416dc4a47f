using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Fsm;
using Evtero.Rules;
using Evtero.Scene.V2;
using Xunit;

namespace Game.Tests.EvteroExt
{
    public class EvteroExtTests
    {
        private static SceneObject Panel(out ExclusiveState hidden, out ExclusiveState shown)
        {
            var root = new ExclusiveState();
            hidden = new ExclusiveState(root) { Id = "hidden" };
            shown = new ExclusiveState(root) { Id = "shown" };
            new RuleTransition(shown, hidden) { Rule = new ParameterRule<string>("show"), Action = new EmptyIntervalAction(100) };
            new RuleTransition(hidden, shown) { Rule = new ParameterRule<string>("hide"), Action = new EmptyIntervalAction(100) };
            var panel = new SceneObject(null) { StateMachine = root };
            root.Start();
            return panel;
        }

        [Fact]
        public void PostedEventsMoveTheStateMachineAndTheAsyncPostEndsWithTheTransitionAnimation()
        {
            ExclusiveState hidden, shown;
            var panel = Panel(out hidden, out shown);
            var pulse = (ManualFramePulse)panel.FramePulse;

            var showing = panel.PostStateMachineEventAsync("show");
            Assert.Same(shown, panel.StateMachine.GetActiveStates()[0]);
            Assert.True(panel.PostStateMachineEventAsync("unknown").IsCompleted);
            pulse.Pulsate(1, 60);
            Assert.False(showing.IsCompleted);
            pulse.Pulsate(2, 60);
            Assert.True(showing.Wait(1000));

            // A hide posted while the show still plays interrupts it, which also ends the wait.
            showing = panel.PostStateMachineEventAsync("show");
            panel.PostStateMachineEvent("hide");
            Assert.Same(hidden, panel.StateMachine.GetActiveStates()[0]);
            Assert.True(showing.Wait(1000));
        }

        [Fact]
        public void NumbersAreWrittenWithCommasBetweenThousands()
        {
            Assert.Equal("1,234,568", 1234567.6.ToCommaSeparatedString());
            Assert.Equal("-1,000", (-1000).ToCommaSeparatedString());
            Assert.Equal("12,345,678,901", 12345678901L.ToCommaSeparatedString());
            Assert.Equal("1,500", 1499.5f.ToCommaSeparatedString());
            Assert.Equal("1,234.5", 1234.5.ToCommaSeparatedStringWithFractional());
            Assert.Equal("999", 999.0.ToShortcutK());
            Assert.Equal("1.5K", 1500.0.ToShortcutK());
        }

        [Fact]
        public void FromEventCompletesOnTheFirstRaiseOrOnCancelAndRemovesItsHandler()
        {
            Action<int> closed = null;
            var result = TaskUtils.FromEvent<int>(h => closed += h, h => closed -= h, CancellationToken.None);
            closed(7);
            Assert.Equal(7, result.Result);
            Assert.Null(closed);

            Action stopped = null;
            var cancel = new CancellationTokenSource();
            var stop = TaskUtils.FromEvent(h => stopped += h, h => stopped -= h, cancel.Token);
            Assert.NotNull(stopped);
            cancel.Cancel();
            Assert.ThrowsAny<OperationCanceledException>(() => stop.GetAwaiter().GetResult());
            Assert.Null(stopped);
        }

        [Fact]
        public void TextHelpersSplitLongRepliesAndTurnHebrewNames()
        {
            var reply = new string('a', 500);
            var lines = reply.SplitBy(120).Take(3).ToArray();
            Assert.Equal(new[] { 120, 120, 120 }, lines.Select(l => l.Length));
            Assert.Equal(20, reply.SplitBy(120).Last().Length);

            Assert.Equal("\u05D1\u05D0 1", "1 \u05D0\u05D1".ReversIfHasHebrew());
            Assert.Equal("John", "John".ReversIfHasHebrew());
            Assert.Equal("scenePopup16x9.object", "scenePopup{0}.object".With("16x9"));
        }

        [Fact]
        public void UnixTimeCountsFromTheEpochInUtc()
        {
            var day = new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc);
            Assert.Equal(86400, day.ToUnixTime());
            Assert.Equal(86400000, day.ToUnixTimeTotalMilliseconds());
            Assert.Equal(86400, day.ToLocalTime().ToUnixTime());
        }
    }
}
