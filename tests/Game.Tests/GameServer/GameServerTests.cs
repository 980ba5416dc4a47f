using System.Linq;
using System.Threading.Tasks;
using BRITEVEX.Shared.API;
using Game.Tests.Shared;
using Xunit;

namespace Game.Tests.GameServer
{
    public class GameServerTests
    {
        [Fact]
        public async Task GuestStartsAMachineAndASpinMovesTheBalanceByBetAndWin()
        {
            using (var server = new global::GameServer.Server())
            {
                var config = SharedKit.Config($"http://127.0.0.1:{server.Start(0)}/");
                var requests = SharedKit.Requests(config);
                var session = await SharedKit.Auth(config, SharedKit.AppSettings(), SharedKit.Events(config)).LoginWithStandalone();
                var lobby = SharedKit.Lobby(requests, session);
                var game = new GameApi(requests);

                var before = (await lobby.GetUserInfo()).balance;
                var start = await game.StartGame(1004, session.Session);
                var bet = start.bets_info[2];
                var spin = (await game.Spin(1004, start.lines_count, bet.id, session.Session)).user_bet;
                var after = (await lobby.GetUserInfo()).balance;

                Assert.NotEmpty(start.reels_to_spin);
                Assert.Equal(5, spin.view_reels[0].Length);
                Assert.Equal(spin.win_lines.Values.Sum(l => l.amount), spin.win_amount);
                Assert.Equal(before - bet.value * start.lines_count + spin.win_amount, spin.score_info.balance);
                Assert.Equal(spin.score_info.balance, after);
            }
        }
    }
}
