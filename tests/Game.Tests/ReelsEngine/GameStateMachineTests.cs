using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evtero.Fsm;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine;
using Xunit;

namespace Game.Tests.ReelsEngine
{
    public class GameStateMachineTests
    {
        private sealed class Requestor : ISpinRequestor<SpinResponse>
        {
            public SpinResponse Next;
            public System.Exception Error;

            public Task<SpinResponse> DoRequest()
            {
                return Error != null ? Task.FromException<SpinResponse>(Error) : Task.FromResult(Next);
            }
        }

        /// <summary>
        /// Runs a task on the calling thread, so a reply's continuation queued from a frame run
        /// under it reaches the game thread by the next frame instead of whenever the thread pool
        /// gets to it.
        /// </summary>
        private sealed class InlineScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task) => TryExecuteTask(task);
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => new Task[0];
        }

        private static SpinResponse Response(List<List<int>> view, params Line[] wins)
        {
            return new SpinResponse { ViewReels = view, WinLines = wins.ToList(), FreeSpins = new FreeSpin() };
        }

        /// <summary>
        /// A machine started idle whose Stop state resumes at once, as the game's end-of-spin
        /// handlers do; Entering lists the states it moves into.
        /// </summary>
        private static GameStateMachine<SpinResponse> Machine(Reels reels, Requestor requestor, List<string> entering)
        {
            var machine = new GameStateMachine<SpinResponse>(reels.Game, reels.Game.FramePulse, requestor);
            foreach (var state in new[] { machine.Idle, machine.BeginMakeRequest, machine.MakeRequest, machine.Stop, machine.RegularSpin, machine.BeginFreeSpins, machine.Bonus })
                state.ParamedEntering += (current, previous) => entering.Add(state.Id);
            machine.Stop.ParamedEntered += (current, previous) => machine.Resume();
            machine.DoStart(Response(new List<List<int>>()));
            Assert.True(reels.RunUntil(() => machine.Idle.Status == StateStatus.Entered));
            entering.Clear();
            return machine;
        }

        [Fact]
        public void ASpinStopsTheReelsOnTheResponseShowsItsWinLineAndGoesBackToIdle()
        {
            using (var reels = new Reels())
            {
                var requestor = new Requestor();
                var entering = new List<string>();
                var machine = Machine(reels, requestor, entering);
                var plans = new BaseActionPlanBuilder(reels.Engine, reels.LineModel, reels.Lines, "win", null, null, null, new List<int>(), new List<int>(), null);
                machine.IdleToMakeRequest.Action = new LazyAction(() => plans.BuildStartSpinPlan(reels, reels, null));
                machine.MakeRequestToStopRegularSpin.Action = new LazyAction(() => plans.BuildStopRegularSpinPlan(machine.Stop.CurrentResponse.ViewReels, reels, reels));
                machine.RegularSpinToIdle.Action = new LazyAction(() => plans.BuildRegularLineAnimation(machine.Idle.CurrentResponse.WinLines, machine.Idle.CurrentResponse.ViewReels, reels, reels));
                var shownAtStop = new List<int[]>();
                machine.Stop.ParamedEntered += (current, previous) => shownAtStop.AddRange(new[] { reels.Shown(0), reels.Shown(1), reels.Shown(2) });
                var view = new List<List<int>> { new List<int> { 1, 2, 3 }, new List<int> { 2, 3, 4 }, new List<int> { 3, 4, 5 } };
                requestor.Next = Response(view, new Line { LineIndex = 1, IconsIndexes = new List<int> { 3, 4, 5 } });

                machine.DoSpin();

                Assert.True(Task.Factory.StartNew(() => reels.RunUntil(() => reels.Lines.DrawableLines.Contains(reels.LineModel.GetLine(0))), CancellationToken.None, TaskCreationOptions.None, new InlineScheduler()).Result);
                Assert.Equal(new[] { "BeginMakeRequest", "MakeRequest", "Stop", "RegularSpin", "Idle" }, entering);
                Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 2, 3, 4 }, new[] { 3, 4, 5 } }, shownAtStop);
            }
        }

        [Fact]
        public void AFailedSpinRequestEndsTheWaitWithoutAResponse()
        {
            using (var reels = new Reels())
            {
                var requestor = new Requestor();
                var entering = new List<string>();
                var machine = Machine(reels, requestor, entering);
                requestor.Error = new System.Net.Http.HttpRequestException("no network");

                machine.DoSpin();

                Assert.True(reels.RunUntil(() => machine.MakeRequest.Status == StateStatus.Entered));
                Assert.Equal(new[] { "BeginMakeRequest", "MakeRequest" }, entering);
            }
        }

        [Fact]
        public void AStartOnASavedScatterThatIsAlsoABonusRecoversTheBonus()
        {
            using (var reels = new Reels())
            {
                var machine = new GameStateMachine<SpinResponse>(reels.Game, reels.Game.FramePulse, new Requestor());
                var entering = new List<string>();
                foreach (var state in new[] { machine.BonusRecovery, machine.Scatter })
                    state.ParamedEntering += (current, previous) => entering.Add(state.Id);
                var saved = Response(new List<List<int>>());
                saved.IsBonus = true;
                saved.IsScatter = true;

                machine.DoStart(saved);

                Assert.True(reels.RunUntil(() => entering.Count > 0));
                Assert.Equal(new[] { "BonusRecovery" }, entering);
            }
        }

        [Theory]
        [InlineData(false, "BeginFreeSpins")]
        [InlineData(true, "Bonus")]
        public void AResponseWithFreeSpinsOrABonusBranchesAfterTheStop(bool bonus, string branch)
        {
            using (var reels = new Reels())
            {
                var requestor = new Requestor();
                var entering = new List<string>();
                var machine = Machine(reels, requestor, entering);
                requestor.Next = Response(new List<List<int>>());
                requestor.Next.IsBonus = bonus;
                requestor.Next.FreeSpins = new FreeSpin { IsBegin = !bonus, Count = bonus ? 0 : 10 };

                machine.DoSpin();

                Assert.True(reels.RunUntil(() => entering.Contains(branch)));
                Assert.Equal(new[] { "BeginMakeRequest", "MakeRequest", "Stop", branch }, entering);
            }
        }
    }
}
