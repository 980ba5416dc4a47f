using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.UI.Controls;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using Evtero;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common.Network;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Balance;
using SOLMETOR.Controllers.Slot;
using VDS.Areas.MachineScreen;
using Xunit;

namespace Game.Tests.Areas
{
    /// <summary>
    /// A classic machine's state machine component turning the server's spin answer into the reels
    /// it stops on and the win lines it shows.
    /// </summary>
    public class SpinAnswerTests
    {
        private class Spins : IGameApi
        {
            public SpinResponseEx Answer;
            public object[] Request;

            public Task<SpinResponseEx> Spin(int gameSubTypeId, int betId, double betValue, int betMultiplierId, int betMultiplierValue, int linesCount, double totalBet, SpinCheat cheat = SpinCheat.None, int[][] cheatLinesConfig = null)
            {
                Request = new object[] { gameSubTypeId, betId, betValue, linesCount, totalBet };
                return Task.FromResult(Answer);
            }

            public Task<StartGameResponseEx> StartGame(int gameTypeId, long contestId) => throw new NotSupportedException();
            public Task IgnoreBonus(int gameSubTypeId) => throw new NotSupportedException();
            public Task DropReplayBonus(int gameSubTypeId) => throw new NotSupportedException();
            public Task<CommonResponse> StartBonusGame(int gameSubTypeId, bool isRestored, int userChoice) => throw new NotSupportedException();
            public Task<CommonResponse> BonusChoose(int gameSubTypeId, int userChoice, long bonusId, BonusCheat cheat = BonusCheat.None, string addInfo = null) => throw new NotSupportedException();
            public Task<SpinMiniGameWinResponse> SpinMiniGameWin(int gameSubTypeId, SpinCheat cheat = SpinCheat.None, int choose = 1) => throw new NotSupportedException();
            public Task<MultiplyWinResponse> MultiplyWinStart(int gameSubTypeId) => throw new NotSupportedException();
            public Task<MultiplyWinResponse> MultiplyWinSelect(int gameSubTypeId, int userSelection) => throw new NotSupportedException();
            public Task<MultiplyWinResponse> MultiplyWinCollect(int gameSubTypeId) => throw new NotSupportedException();
        }

        /// <summary>
        /// The component without its scene: only the swipe area its requests read the cheat from.
        /// </summary>
        private class Machine : ClassicGameStateMachineComponent
        {
            public Machine(global::Evtero.Game game, IGameApi api, BetManager bets, ClassicExecutionStrategies classic)
                : base(game, api, bets, new ExecutionStrategies(null, null, null), new MachinesExecutionStrategies(null, null), classic, null, new MachinesEventAggregator(), null, null)
            {
            }

            protected override void OnInitialize()
            {
                _cheatArea = new CheatArea(_game, new Size(100, 300), Params.Reels);
            }
        }

        [Fact]
        public async Task TheAnswersReelsGetTheirGapsAndItsWinLinesShiftPastTheTopRow()
        {
            var bets = Game.Tests.Shared.SharedKit.Bets(Game.Tests.Shared.SharedKit.Session(), 5, 2500, (1, 1, 100, 100), (2, 1, 100, 500));
            var commands = new ContainerBuilder();
            commands.Register(c => new ShowOutOfCoinsPopupsCommand(null, null, null, null, null));
            var api = new Spins
            {
                Answer = new SpinResponseEx
                {
                    ViewReels = new List<List<int>> { new List<int> { 1, 2, 3 }, new List<int> { 7, 4, 7 }, new List<int> { 5, 6, 1 } },
                    WinLines = new List<Line> { new Line { LineIndex = 0, IconsIndexes = new List<int> { 1, 4, 7 } } }
                }
            };

            using (var container = commands.Build())
            using (var platform = Game.Tests.Evtero.NullPlatformTests.Platform())
            using (var game = new Game.Tests.Evtero.NullPlatformTests.TestGame(platform))
            using (var table = new MachineTable(new ComponentFactory(container)))
            {
                var classic = new ClassicExecutionStrategies(null, null, null, new CommandFactory(container), null, null, null, null);
                var machine = new Machine(game, api, bets, classic) { GameId = 1001, Params = table.GetSlotData(1001).SlotParameters };
                machine.Initialize();
                machine.Start();

                var answer = await machine.DoRequest();

                Assert.Equal(new object[] { 1001, 2, 500.0, 5, 2500.0 }, api.Request);
                Assert.Equal(new[] { 7, 1, 2, 3, 7 }, answer.ViewReels[0]);
                Assert.Equal(new[] { 7, 5, 6, 1, 7 }, answer.ViewReels[2]);
                Assert.Equal(new[] { 7, 4, 7 }, answer.ViewReels[1].Skip(1).Take(3));
                Assert.DoesNotContain(answer.ViewReels[1][0], new[] { 7, 0 });
                Assert.DoesNotContain(answer.ViewReels[1][4], new[] { 7, 0 });
                Assert.Equal(new[] { 4, 7, 10 }, answer.WinLines[0].IconsIndexes);
            }
        }
    }
}
