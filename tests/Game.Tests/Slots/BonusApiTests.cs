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
        [Fact]
        public async Task TheStartAnswerSetsTheBonusBetAndTheChoiceCarriesItsBonusId()
        {
            var answer = SharedKit.Main("{\"bonus_uid\":77,\"total_bet\":500,\"icons\":[5,10,20]}");
            using (var server = new LocalServer((call, f) => answer))
            {
                var session = SharedKit.Session(5);
                var bets = SharedKit.Bets(session, 20, 2000, (1, 1, 100, 100), (2, 1, 100, 500), (3, 1, 100, 1000));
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
