using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.PersonalOffers;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.PiggyBank.Service;
using BRITEVEX.Shared.Server.Model;
using BRITEVEX.Shared.Settings;
using Core.Utils.TasksGraph;
using Game.Tests.Arena;
using SF.Common;
using Xunit;

namespace Game.Tests.Shared
{
    [Collection("App start")]
    public class OfferTests
    {
        private static ExecutionStrategies Strategies()
        {
            return new ExecutionStrategies(null, new AppEventAggregator(), null);
        }

        [Fact]
        public async Task PiggyBankTakesTheServersBalanceAndRaisesEachGoalOnceTheBalanceReachesIt()
        {
            using (var server = new LocalServer((call, f) => SharedKit.Main("{\"balance\":600,\"piggyCap\":2000,\"goal\":1000,\"isPiggyBankPopupShown\":false}")))
            {
                var session = SharedKit.Session();
                var api = SharedKit.Lobby(SharedKit.Requests(SharedKit.Config(server)), session);
                var piggy = new PiggyBankService(new PiggyBankServiceApiWrapper(api, Strategies()), session,
                    SharedKit.Config(server, "piggy_bank:\n  goals: [100, 50]"), new GamerSettings(new UserSettingsProvider(new Storage())));
                var reached = new List<double>();
                piggy.GoalReached += reached.Add;

                piggy.Initialize();
                await piggy.CompleteInitialize();
                Assert.Equal(600, session.PiggyBankBalance);
                Assert.Equal(2000, session.PiggyBankCap);
                Assert.False(piggy.IsPiggyBankPopupShown);

                session.PiggyBankBalance = 900;
                session.PiggyBankBalance = 1000;
                session.PiggyBankBalance = 1200;
                Assert.Equal(new[] { 1000.0 }, reached);
                Assert.Equal("getPiggyBank.do", server.Calls.Single().Key);
            }
        }

        [Fact]
        public async Task AnOfferIsAskedForOnlyWhenItsTriggerAndLevelFilterMatchAndTheServersAnswerBecomesActive()
        {
            const string offers = "{\"userInitalData\":[" +
                "{\"offerId\":11,\"maxTransactionNumber\":1,\"offerTriggersTypeId\":[{\"triggerType\":{\"triggerType\":3}}],\"filters\":[{\"offerFilterTypeId\":\"LEVEL\",\"minValue\":5,\"maxValue\":10}]}," +
                "{\"offerId\":12,\"maxTransactionNumber\":1,\"offerTriggersTypeId\":[{\"triggerType\":{\"triggerType\":3}}],\"filters\":[{\"offerFilterTypeId\":\"LEVEL\",\"minValue\":20,\"maxValue\":30}]}," +
                "{\"offerId\":13,\"maxTransactionNumber\":1,\"offerTriggersTypeId\":[{\"triggerType\":{\"triggerType\":9}}],\"filters\":[{\"offerFilterTypeId\":\"TOTAL_PAYMENTS\"}]}]}";
            using (var server = new LocalServer((call, f) =>
            {
                switch (call)
                {
                    case "get_po_initial_data.do":
                        return SharedKit.ClientApi(offers);
                    case "handle_triggered_event.do":
                        return SharedKit.ClientApi("{\"offerId\":" + f["offer_ids"].Split(',')[0] + ",\"timeToFinishInSeconds\":600}");
                    default:
                        return SharedKit.ClientApi("{\"offerId\":0}");
                }
            }))
            {
                var session = SharedKit.Session(level: 7);
                session.SetFeatures(new[] { new FeatureDto { featureId = (int)GameFeature.PersonalOffers } });
                var api = SharedKit.Lobby(SharedKit.Requests(SharedKit.Config(server)), session);
                var service = new PersonalOffersService(new PersonalOffersServiceApiWrapper(api, Strategies()), new UserOfferFilter(session), session, null);

                service.Initialize();
                await service.CompleteInitialize();
                Assert.False(await service.TriggerOffer(TriggerType.RunOutOfCoins));
                Assert.True(await service.TriggerOffer(TriggerType.UserLogin));

                var triggered = server.Calls.Single(c => c.Key == "handle_triggered_event.do").Value;
                Assert.Equal("11", triggered["offer_ids"]);
                Assert.Equal(11, service.ActiveOffer.Offer.offerId);

                service.CompletePurchaseOffer(true);
                Assert.Null(service.ActiveOffer);
            }
        }

        /// <summary>
        /// A step the load's graph takes in, which lasts until the test is done in that load.
        /// </summary>
        internal sealed class HeldLoad : IGraphBuilderExtender
        {
            public TaskCompletionSource<bool> Step;

            public void Register(TasksGraphBuilder graphBuilder)
            {
                var step = Step = new TaskCompletionSource<bool>();
                graphBuilder.Node("Test step").Result(() => (Task)step.Task);
            }
        }

        private static async Task Spin(GameApi game, ServerSession session, TaskCompletionSource<bool> load)
        {
            var start = await game.StartGame(1004, session);
            await game.Spin(1004, start.lines_count, 1, session);
            load.SetResult(true);
        }

        private static async Task<bool> Trigger(PersonalOffersService service)
        {
            await service.CompleteInitialize();
            return await service.TriggerOffer(TriggerType.RunOutOfMoney);
        }

        [Fact]
        public void TheStandInsOfferWhoseLevelAndBalanceFiltersMatchIsTriggeredAndOneWhoseBalanceFilterFailsIsNot()
        {
            using (var server = new global::GameServer.Server())
            {
                foreach (var offer in new[] { new { id = 21, maxBalance = 100.0 }, new { id = 22, maxBalance = 10 * global::GameServer.Server.StartBalance } })
                {
                    server.Offers.Add(new global::GameServer.Server.Offer
                    {
                        offerId = offer.id,
                        maxTransactionNumber = 1,
                        offerTriggersTypeId = { new global::GameServer.Server.Trigger { triggerType = new global::GameServer.Server.TriggerType { triggerType = "RunOutOfMoney" } } },
                        filters =
                        {
                            new global::GameServer.Server.Filter { offerFilterTypeId = "LEVEL", minValue = 1, maxValue = 5 },
                            new global::GameServer.Server.Filter { offerFilterTypeId = "BALANCE", minValue = 1000, maxValue = offer.maxBalance }
                        }
                    });
                }
                var load = new HeldLoad();
                ILifetimeScope authScope = null;
                Task spin = null;
                PersonalOffersService service = null;
                Task<bool> triggered = null;
                RootFlowTests.RunApp(server.Start(0), (game, names) =>
                {
                    // In the first load the player spins once; a later load reads the experience and
                    // the offers, and the trigger is pulled.
                    var step = load.Step;
                    if (triggered == null && step != null && !step.Task.IsCompleted)
                    {
                        var session = authScope.Resolve<GameSession>();
                        var offers = authScope.Resolve<PersonalOffersService>();
                        if (spin == null)
                            spin = Spin(authScope.Resolve<GameApi>(), session.Session, step);
                        else if (spin.IsCompleted && session.Experience > 0 && offers.GeTrigger(TriggerType.RunOutOfMoney) != null)
                            triggered = Trigger(service = offers);
                    }
                    return triggered != null && triggered.IsCompleted;
                }, register: builder => builder.RegisterInstance(load).As<IGraphBuilderExtender>(), signedIn: scope => authScope = scope);

                Assert.NotNull(triggered);
                Assert.True(triggered.GetAwaiter().GetResult());
                Assert.Equal(22, service.ActiveOffer.Offer.offerId);
            }
        }
    }
}
