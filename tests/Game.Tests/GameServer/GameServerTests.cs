using System;
using System.Linq;
using System.Threading.Tasks;
using BRITEVEX.Machines.Networking;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using Game.Tests.Shared;
using Xunit;

namespace Game.Tests.GameServer
{
    public class GameServerTests
    {
        /// <summary>A guest signed in on the stand-in, with the program's API classes over it.</summary>
        private sealed class Guest : IDisposable
        {
            public readonly global::GameServer.Server Server = new global::GameServer.Server();
            public readonly GameSession Session;
            public readonly LobbyApi Lobby;
            public readonly BonusApi Bonus;
            public readonly GameApi Game;
            public readonly NreGameApi Nre;

            public Guest()
            {
                var config = SharedKit.Config($"http://127.0.0.1:{Server.Start(0)}/");
                var requests = SharedKit.Requests(config);
                Session = SharedKit.Auth(config, SharedKit.AppSettings(), SharedKit.Events(config)).LoginWithStandalone().Result;
                Lobby = SharedKit.Lobby(requests, Session);
                Bonus = new BonusApi(requests, Session);
                Game = new GameApi(requests);
                Nre = new NreGameApi(requests, Session);
            }

            public Task<SpinResponse> Spin(int gameId, int betId, int lines)
            {
                return Game.Spin(gameId, lines, betId, Session.Session);
            }

            /// <summary>Spins at the least bet until the answer matches (at most the given spins), ignoring bonus games on the way.</summary>
            public async Task<SpinResponse> SpinUntil(int gameId, Func<UserBet, bool> match, int spins = 3000)
            {
                for (var i = 0; i < spins; i++)
                {
                    var spin = await Spin(gameId, 1, 1);
                    if (match(spin.user_bet))
                        return spin;
                    if (spin.user_bet.is_bonus)
                        await Game.IgnoreBonus(gameId, Session.Session);
                }
                throw new Exception("the rule never matched");
            }

            public void Dispose()
            {
                Server.Dispose();
            }
        }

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

        [Fact]
        public async Task TheLoadsCallsParseInTheShapesTheirModelsRead()
        {
            using (var guest = new Guest())
            {
                var user = await guest.Lobby.GetUserInfo();
                guest.Session.SetUser(user);
                var features = await guest.Lobby.GetFeatures(Enum.GetValues(typeof(GameFeature)).Cast<GameFeature>());
                guest.Session.SetFeatures(features);
                var games = await guest.Lobby.GetGamesInfo(true);
                var jackpots = await guest.Lobby.GetProgressiveJackpots();
                var wheel = await guest.Bonus.GetMegaBonus(BonusType.MegaBonus);
                var hourly = await guest.Bonus.GetHourlyBonus();
                var tier = await guest.Lobby.GetUserTierInfoSafe();
                var tiers = await guest.Lobby.GetTiersInfoSafe();
                var contests = await guest.Lobby.GetContestsList();

                Assert.Equal(1, user.level);
                Assert.True(user.next_level_experience > user.experience);
                Assert.True(guest.Session.IsFeatureEnabled(GameFeature.PiggyBank) && guest.Session.IsFeatureEnabled(GameFeature.Tournamania));
                Assert.Equal(games.Select(g => g.game_type_id.ToString()).OrderBy(id => id), jackpots.Keys.OrderBy(id => id));
                Assert.Equal(wheel.segments.Values.Max() * wheel.bonusMultiplier * 1.1, wheel.totalMaxMegaBonusValue, 6);
                Assert.Equal(0, hourly.timeToNextBonus);
                Assert.Equal(0, tier.ErrorCode);
                Assert.Equal(tier.Data.currentTierId + 1, tier.Data.nextTierId);
                Assert.Equal(7, tiers.Data.Count);
                Assert.Empty(await guest.Lobby.GetAllActivePromotions());
                Assert.Empty(await guest.Lobby.GetUserMessages());
                Assert.Empty(await guest.Bonus.GetUserBonuses());
                Assert.False((await guest.Bonus.NeedRecover()).needRecover);
                Assert.Equal(0, (await guest.Lobby.CheckActiveOffer()).Data.offerId);
                Assert.NotNull((await guest.Lobby.GetPersonalOffersInitialData()).Data.userInitalData);
                Assert.Equal(0, (await guest.Lobby.GetPiggyBank()).balance);
                Assert.Equal(0, await guest.Lobby.DataSaverGet("TUTORIAL_STEPS"));
                Assert.Single(contests.Item1);
                Assert.True(contests.Item1[0].contestListEntity.ttf > 0);
            }
        }

        [Fact]
        public async Task AnHourlyCollectCreditsItsBonusAndASecondBeforeTheCooldownGetsTheNotReadyCode()
        {
            using (var guest = new Guest())
            {
                var before = (await guest.Lobby.GetUserInfo()).balance;
                var collect = await guest.Bonus.CollectHourlyBonus();
                var again = await Assert.ThrowsAsync<ApiResponseException>(() => guest.Bonus.CollectHourlyBonus());
                var hourly = await guest.Bonus.GetHourlyBonus();

                Assert.Equal(before + collect.bonusValue, collect.balance);
                Assert.Equal(1, collect.bonusInfo.specialBonusCounter);
                Assert.True(ServerErrorRegistry.IsBonusAlreadyCollectedError(again.ErrorCode));
                Assert.InRange(hourly.timeToNextBonus, 3500, 3600);
                Assert.Equal(collect.balance, (await guest.Lobby.GetUserInfo()).balance);
                // The daily wheel waits for the fourth step.
                await Assert.ThrowsAsync<ApiResponseException>(() => guest.Bonus.SpinMegaBonus(BonusType.MegaBonus));
            }
        }

        [Fact]
        public async Task SpinsRaiseTheLevelAtItsThresholdAndItsRewardIsCreditedAndFeedTheJackpotAndPiggyBank()
        {
            using (var guest = new Guest())
            {
                var start = await guest.Lobby.GetUserInfo();
                var jackpot = (await guest.Lobby.GetGameProgressiveJackpot(1001)).jackpots.Single();
                await Assert.ThrowsAsync<ApiResponseException>(() => guest.Spin(1001, 4, 1));

                var spin = await guest.SpinUntil(1001, b => b.score_info.level > 1 && b.current_free_spin == 0);
                var after = await guest.Lobby.GetUserInfo();

                Assert.Equal(start.next_level_experience, after.prev_level_experience);
                Assert.True(after.next_level_experience > after.prev_level_experience);
                Assert.Equal(after.next_level_experience, spin.user_bet.score_info.next_level_experience);
                Assert.Equal(2, after.level);
                Assert.Equal(after.level_reward, spin.user_bet.score_info.current_level_reward);
                Assert.Equal(10, after.max_bet);
                Assert.NotNull(await guest.Spin(1001, 4, 1));
                Assert.Equal(jackpot.prize + 0.01 * (after.experience + 10), (await guest.Lobby.GetGameProgressiveJackpot(1001)).jackpots.Single().prize, 6);
                Assert.Equal(0.1 * (after.experience + 10), (await guest.Lobby.GetPiggyBank()).balance, 6);
            }
        }

        [Fact]
        public async Task MaintenanceAndForcedUpdateAnswerEveryCallWithTheCodesTheGameChecks()
        {
            using (var guest = new Guest())
            {
                guest.Server.Outage = global::GameServer.Server.Maintenance;
                await Assert.ThrowsAsync<ServerUnderMaintenanceException>(() => guest.Lobby.GetUserInfo());
                guest.Server.Outage = global::GameServer.Server.ForceUpdate;
                await Assert.ThrowsAsync<ForceUpdateException>(() => guest.Game.StartGame(1001, guest.Session.Session));
                guest.Server.Outage = 0;
                Assert.Equal(1, (await guest.Lobby.GetUserInfo()).level);
            }
        }
    }
}
