using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.Common;
using Game.Tests.Shared;
using SF.Common.Network;
using SOLMETOR.Slots.Core;
using Xunit;

namespace Game.Tests.Slots
{
    /// <summary>
    /// The bonus games' server calls: the start answer puts the machine on the bet the bonus was
    /// won with, and each choice goes out with the bonus id that answer gave.
    /// </summary>
    public class BonusApiTests
    {
        private static BetManager Bets(BRITEVEX.Shared.Common.Model.GameSession session)
        {
            var start = (StartGameResponse)new JsonFormatter().Deserialize(typeof(StartGameResponse), (
                "{'lines_count':20,'reels_to_spin':[[1,2,3]],'bets_info':{'1':{'id':1,'level_id':1,'value':100},'2':{'id':2,'level_id':1,'value':500}," +
                "'3':{'id':3,'level_id':1,'value':1000}},'user_bet':{'bet':{'id':1,'value':100},'lines_count':20,'view_reels':{'0':[1,2,3]}}}").Replace('\'', '"'));
            var bets = new OreBetManager(session) { SupportedFeatures = Features.Lines | Features.Bet };
            bets.Initialize(new MachinesProviderFactory().GetProvider<StartGameResponse, StartGameResponseEx>().ConvertObject(start));
            return bets;
        }

        [Fact]
        public async Task TheStartAnswerSetsTheBonusBetAndTheChoiceCarriesItsBonusId()
        {
            var answer = SharedKit.Main("{\"bonus_uid\":77,\"total_bet\":500,\"icons\":[5,10,20]}");
            using (var server = new LocalServer((call, f) => answer))
            {
                var session = SharedKit.Session(5);
                var bets = Bets(session);
                var events = new MachinesEventAggregator();
                var hidden = 0;
                events.HideInfoPanel.Subscribe(u => hidden++);
                var gameApi = new GameApiOreProvider(new GameApi(SharedKit.Requests(SharedKit.Config(server))), new MachinesProviderFactory(), session);
                var api = new BonusGameExecutableApi(gameApi, new ExecutionStrategies(null, null, null), new MachinesExecutionStrategies(null, null), events, bets);

                var start = await api.Start(1000, false, 0, null, CancellationToken.None);

                Assert.Equal(77, start.bonusUniqueId);
                Assert.Equal(new[] { 5, 10, 20 }, start.icons);
                Assert.Equal(500, bets.CurrentBet.Value);
                Assert.Equal(1, hidden);

                answer = SharedKit.Main("{\"bonus_uid\":77,\"user_selection\":2,\"win_amount\":10000,\"total_bet\":500}");
                var choice = await api.Choose(1000, start.bonusUniqueId, false, 0, null, null, CancellationToken.None);

                Assert.Equal(2, choice.userSelection);
                Assert.Equal(10000, choice.totalWin);
                Assert.Equal(new[] { "START_BONUS_GAME", "GET_NEXT_BONUS_LEVEL" }, server.Calls.Select(c => c.Key));
                Assert.Equal("77", server.Calls[1].Value["bonus_uid"]);
                Assert.Equal("1000", server.Calls[1].Value["game_id"]);
            }
        }
    }
}
