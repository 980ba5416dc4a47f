using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Init;
using BRITEVEX.Arena.Load;
using BRITEVEX.Arena.Login;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Settings;
using Evtero.Fsm;
using Evtero.Scene.V2;
using Game.Tests.Arena;
using SF.Common;
using SF.Common.EventStreaming;
using SF.Common.UI.ViewContext;
using SOLMETOR;
using SOLMETOR.Controllers.Game;
using SOLMETOR.Controllers.Machine;
using SOLMETOR.Controllers.Slot;
using SOLMETOR.LobbyScreen;
using UI.Common;
using Xunit;

namespace Game.Tests.Slots
{
    /// <summary>
    /// Entering a machine as the root controller does, after a guest login against the game server
    /// stand-in: its resources prepared, a Game scope started, the game controller built in it.
    /// The lobby that a machine is picked in needs engine scenes that are not here, so the test's
    /// root controller enters the machine where the program loads the lobby, and the machine's and
    /// the panels' engine scenes are blank ones holding only the objects their code looks up.
    /// </summary>
    [Collection("App start")]
    public class MachineEntryTests
    {
        private const int GameId = 1001;

        private sealed class MachineRootController : ClassicVegasSlotsRootController
        {
            private readonly TaskCompletionSource<bool> _loggedIn = new TaskCompletionSource<bool>();

            public MachineRootController(MachineResourceFactoryCache machineResourceFactoryCache, TelraniaSlotsGame game, ILifetimeScope rootScope,
                ControllerFactory controllerContext, IOverlayFactory loadingOverlayFactory, AppSettings appSettings, ViewContext.Factory viewContextFactory,
                UIFactory uiFactory, MachineScreenController msc, AppEventAggregatorFactory appEventAggregatorFactory, RemoteResourceTypeResolver typeResolver,
                RoomFeaturePathHelper roomFeaturePathHelper, RemoteResourceTypeResolver remoteResourceTypeResolver, ApplicationSettingsProvider applicationSettingsProvider,
                DeeplinkingService deeplinkingService, InitConfigurator initialization, RootEventAggregator rootEventAggregator,
                InvisibleOverlayFactory invisibleOverlayFactory, IEventStreaming eventStreaming)
                : base(machineResourceFactoryCache, game, rootScope, controllerContext, loadingOverlayFactory, appSettings, viewContextFactory, uiFactory, msc,
                    appEventAggregatorFactory, typeResolver, roomFeaturePathHelper, remoteResourceTypeResolver, applicationSettingsProvider, deeplinkingService,
                    initialization, rootEventAggregator, invisibleOverlayFactory, eventStreaming)
            {
            }

            public bool LoggedIn => _loggedIn.Task.IsCompleted;

            public ControllerFactory Controllers => _controllerContext;

            public ILifetimeScope StartGameScope()
            {
                return _gameScope = StartNewScope(GameScope.Game);
            }

            protected override Task Process(LoginController.Result result)
            {
                _loggedIn.TrySetResult(true);
                return _loggedIn.Task;
            }
        }

        /// <summary>
        /// The machine's package with the one file the preloader reads from it.
        /// </summary>
        private static void AddMachinePackage(string assets)
        {
            using (var zip = ZipFile.Open(Path.Combine(assets, "game" + GameId + ".zip"), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("slot/default_config.json").Open()))
            {
                writer.Write("{\"staticConfig\":{\"spinFramerate\":60},\"regularSpin\":{},\"freeSpin\":{},\"giftSpin\":{}," +
                             "\"anticipationParameters\":{\"anticipationIcons\":[0],\"anticipationMinIconsForWin\":[3],\"anticipationReels\":[[0,1,2,3,4]]," +
                             "\"startIconsCount\":[2],\"startAccelerateIconsCount\":[2],\"iconsTypes\":[0]}}");
            }
            using (var zip = ZipFile.Open(Path.Combine(assets, "game" + GameId + ".zip"), ZipArchiveMode.Update))
            {
                AddScenes(zip, "slot",
                    ("sceneReelsArea16x9.object", Node("area", Node("icons_holder", Node("slot_start"),
                        "{\"type\":\"sceneObject\",\"properties\":{\"Id\":\"slot_end\",\"Position\":{\"x\":400,\"y\":200}}}"), Node("anim_icons_holder"))),
                    ("sceneIcons.object", Node("icons")), ("sceneIconsAnim.object", Node("icons")));
            }
            using (var zip = ZipFile.Open(Path.Combine(assets, "solmetor-package.zip"), ZipArchiveMode.Update))
            {
                AddScenes(zip, "room0/Sounds", ("sceneSounds.object", Node("sounds", Node("anticipation"), Node("icons"),
                    Node("game", Node("song:general_win0"), Node("song:background_sound")), Node("ui", Node("song:welcome_sound")))));
                AddScenes(zip, "UI/Common",
                    ("sceneBottomPanel16x9.object", Node("bottom", Node("GameInfoPanel", Node("Panel", Node("text:MsgText"))), Node("button:SpinBtn"),
                        Node("button:MaxBetBtn", Node("Label")), Node("button:InfoBtn"), Node("button:BetDecreaseBtn"), Node("button:BetIncreaseBtn"),
                        Node("LabelMaxBet"), Node("text:WinText"), Node("text:BetText"), Node("InfoPanel", Node("text:MaxBetText")))),
                    ("sceneTopPanel16x9.object", Node("top", Node("Modes", Node("progressBar:Progress"), Node("progressBar:Progress2"), Node("button:SaleBtn"),
                        Node("button:BuyBtn", Node("BadgesAnimation")), Node("button:LobbyBtn"), Node("button:MenuBtn"), Node("XpPercentStates"),
                        Node("Menu", Node("button:SoundBtn"), Node("button:SettingsBtn"), Node("button:AboutBtn"), Node("button:RateUsBtn"),
                            Node("button:GetCoinsBtn"), Node("button:FullScreen")),
                        Node("button:TRSBtn", Node("TRSMode")), Node("button:PiggyIcon")))));
            }
        }

        /// <summary>
        /// A blank scene object of a type the scene builder knows ("button:Id", "text:Id", ..., or a plain
        /// "Id"), with the empty state machine of its folder.
        /// </summary>
        private static string Node(string node, params string[] children)
        {
            var parts = node.Split(':');
            return "{\"type\":\"" + (parts.Length > 1 ? parts[0] : "sceneObject") + "\",\"statemachine\":\"sm.sm\",\"properties\":{\"Id\":\"" +
                   parts.Last() + "\"},\"children\":[" + string.Join(",", children) + "]}";
        }

        private static void AddScenes(ZipArchive zip, string folder, params (string Name, string Root)[] scenes)
        {
            foreach (var (name, root) in scenes.Append(("sm.sm", null)))
            {
                using (var writer = new StreamWriter(zip.CreateEntry(folder + "/" + name).Open()))
                {
                    writer.Write(root == null ? "{\"header\":{\"type\":\"StateMachine\"},\"resource\":{}}" : "{\"header\":{\"type\":\"Scene\"},\"resource\":{\"root\":" + root + "}}");
                }
            }
        }

        /// <summary>
        /// Enters the machine, starts its slot controller as the game controller does once the
        /// preloader completes, for a player with no features, and waits for the reels' state machine
        /// to go idle; then spins once at its bet, then on until the scatter gives free spins (the
        /// first spin and that one are kept), and once more.
        /// </summary>
        private static async Task<(BetManager Bets, IGameApi Api, SlotPreloaderResult Preload, SpinResponseEx[] Spins)> EnterAndSpin(
            MachineRootController root, global::Evtero.Game game)
        {
            var auth = root.GetAuthScope();
            auth.Resolve<GameSession>().SetUser(await auth.Resolve<LobbyApi>().GetUserInfo());
            auth.Resolve<GameSession>().SetFeatures(new FeatureDto[0]);
            await auth.Resolve<PromotionService>().UpdatePromotions();
            auth.Resolve<AppSettings>().LastBet.Value = 15;
            var resources = auth.Resolve<MachineResourceFactoryCache>();
            resources.Prepare(GameId);

            var scope = root.StartGameScope();
            var controller = await root.Controllers.CreateEx<GameController>(scope)
                .WithCanvas(new SceneObject(game))
                .Set<GameController>(c => c.GameId = GameId)
                .BuildAsync();

            var strategy = scope.Resolve<SlotPreloaderStrategy.Factory>()(GameId, controller.ContestId);
            var api = scope.Resolve<IGameApi>();
            strategy.Init(api, resources.ResourceManagers[GameId], controller.ViewContext, CancellationToken.None);
            strategy.Load(new Progress<float>(), CancellationToken.None);
            var preload = await strategy.BuildResult();
            var ui = scope.Resolve<UIFactory>();
            preload.Result.GameEnvironment.BottomPanel = ui.CreateAndInitialize<BottomPanel>();
            var top = scope.Resolve<TopPanelController>();
            top.TopPanel = ui.CreateAndInitialize<TopPanel>();
            var slot = await root.Controllers.CreateEx<SlotController>(scope)
                .WithContext(controller.ViewContext)
                .WithCanvas(new SceneObject(game))
                .Set(c => c.Bg = new SceneObject(game))
                .Set(c => c.Params = preload.Result)
                .Set(c => c.TopPanel = top)
                .Set(c => c.GameId = GameId)
                .BuildAsync();
            slot.Start();
            var reels = preload.Result.GameEnvironment.GameStateMachine;
            for (var i = 0; i < 500 && reels.Idle.Status != StateStatus.Entered; i++)
            {
                await Task.Delay(10);
            }

            var bets = scope.Resolve<BetManager>();
            Func<Task<SpinResponseEx>> spin = () => api.Spin(GameId, bets.CurrentBet.Id, bets.CurrentBet.Value, bets.CurrentMultiplier.Id,
                bets.CurrentMultiplier.Value, bets.CurrentLines, bets.TotalBet);
            var first = await spin();
            var won = first;
            for (var i = 0; i < 1000 && !won.FreeSpins.IsBegin; i++)
            {
                won = await spin();
            }
            return (bets, api, preload.Result, new[] { first, won, await spin() });
        }

        [Fact]
        public void TheMachinesReelsGoIdleOnItsStartAnswerItsPreloaderStartsItOnTheLastBetAndASpinPaysThroughItsGameApiAndItsScatterGivesFreeSpins()
        {
            using (var server = new global::GameServer.Server())
            {
                MachineRootController root = null;
                Task<(BetManager Bets, IGameApi Api, SlotPreloaderResult Preload, SpinResponseEx[] Spins)> entered = null;
                RootFlowTests.RunApp(server.Start(0), (game, names) =>
                {
                    if (root == null || !root.LoggedIn)
                    {
                        return false;
                    }
                    entered = entered ?? EnterAndSpin(root, game);
                    return entered.IsCompleted;
                }, register: builder => builder.RegisterType<MachineRootController>().As<RootController>().ExternallyOwned().OnActivated(e => root = e.Instance),
                addAssets: AddMachinePackage);

                var (bets, api, preload, spins) = entered.GetAwaiter().GetResult();
                var (spin, won, free) = (spins[0], spins[1], spins[2]);
                Assert.Equal(StateStatus.Entered, preload.GameEnvironment.GameStateMachine.Idle.Status);
                Assert.Same(preload.Response, preload.GameEnvironment.GameStateMachine.Idle.CurrentResponse);
                Assert.IsType<GameApiNreProvider>(api);
                Assert.IsType<NreBetManager>(bets);
                Assert.Equal(GameId, preload.GameId);
                Assert.Equal(15, bets.TotalBet);
                Assert.Equal(bets.CurrentBet.Id, spin.Bet.BetId);
                Assert.Equal(preload.Response.UserStatus.Balance - bets.TotalBet + spin.WinAmount, spin.UserStatus.Balance);
                Assert.True(won.FreeSpins.IsBegin);
                Assert.Equal(10, won.FreeSpins.Count);
                Assert.Equal(won.FreeSpins.Count, won.TotalFreeSpins);
                Assert.False(free.FreeSpins.IsBegin);
                Assert.Equal(won.FreeSpins.Count - 1, free.FreeSpins.Count);
                Assert.Equal(won.UserStatus.Balance + free.WinAmount, free.UserStatus.Balance);
                Assert.Equal(won.UserStatus.Experience, free.UserStatus.Experience);
            }
        }
    }
}
