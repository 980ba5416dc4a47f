using Evtero;
using Evtero.Actions.Interval;
using Evtero.Events;
using Evtero.Fsm;
using Evtero.Rules;
using Xunit;

namespace Game.Tests.Evtero
{
    public class FsmTests
    {
        [Fact]
        public void SignalMovesTheMachineAndTheTargetIsEnteredWhenTheTransitionActionEnds()
        {
            var reel = new object();
            var root = new ExclusiveState();
            var idle = new ExclusiveState(root) { Id = "idle" };
            var spin = new ExclusiveState(root) { Id = "spin" };
            var pulse = new ManualFramePulse();
            root.FramePulse = pulse;
            var transition = new RuleTransition(spin, idle) { Rule = new SignalRule(reel, "start"), Action = new EmptyIntervalAction(100) };
            var finished = false;
            transition.Finished += () => finished = true;

            root.Start();
            Assert.Same(idle, root.GetActiveStates()[0]);
            Assert.Equal(StateStatus.Entered, idle.Status);

            root.SendEvent(new SignalEvent(new object(), "start"));
            root.SendEvent(new SignalEvent(reel, "stop"));
            Assert.Same(idle, root.GetActiveStates()[0]);

            root.SendEvent(new SignalEvent(reel, "start"));
            Assert.Same(spin, root.GetActiveStates()[0]);
            Assert.Equal(StateStatus.Exited, idle.Status);
            Assert.Equal(StateStatus.Entering, spin.Status);

            pulse.Pulsate(1, 60);
            Assert.False(finished);
            pulse.Pulsate(2, 60);
            Assert.True(finished);
            Assert.Equal(StateStatus.Entered, spin.Status);
        }
    }
}
