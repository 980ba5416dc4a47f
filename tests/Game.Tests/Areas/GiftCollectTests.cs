using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Arena.Game;
using BRITEVEX.Arena.Login.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.UI;
using Core.Controllers.Infra;
using Evtero;
using Evtero.Content;
using Evtero.Fsm;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Newtonsoft.Json.Linq;
using SF.Common.Resources;
using SF.Common.UI;
using SOLMETOR;
using SOLMETOR.LobbyScreen.Gifts;
using SOLMETOR.Modules;
using Xunit;

namespace Game.Tests.Areas
{
    /// <summary>
    /// The gifts controller's collect path in the program: the app signed in as a guest against the
    /// game server stand-in, the controller built by the app's container, a friend's gift collected
    /// through the handler the popup's collect event runs; then the gift list loaded without the
    /// friends permission.
    /// </summary>
    [Collection("App start")]
    public class GiftCollectTests
    {
        /// <summary>
        /// Stands in for the scenes the package lacks: the loading screen never comes, so the start
        /// waits in the load; overlays and gift popups are blank and note their names; the interface
        /// factory finds the gifts popup's scene, built from the ids its view looks up.
        /// </summary>
        private static void RegisterScenes(ContainerBuilder builder, List<string> popups)
        {
            builder.RegisterInstance(new WaitingLoadingUI()).As<ILoadingUI>();
            builder.RegisterType<Arena.RootFlowTests.BlankOverlays>().As<IOverlayFactory>();
            builder.Register(c => new NamedPopups(c.Resolve<global::Evtero.Game>(), popups)).As<IGiftsPopupControllerUIFactory>();
            builder.Register(c => new CVSUIFactory(c.Resolve<SF.Common.UI.SceneFactory>(), new GiftsScene(c.Resolve<IResourceManager>(), c.Resolve<global::Evtero.Game>()),
                c.Resolve<SF.Common.Screen.ScreenSettings>(), c.Resolve<IComponentContext>())).As<UIFactory>().InstancePerLifetimeScope();
        }

        private sealed class WaitingLoadingUI : ILoadingUI
        {
            public Task<LoadingScreenContract> CreateAndInitializeLoadingScreen() => new TaskCompletionSource<LoadingScreenContract>().Task;
            public Popup<bool> CreateAndInitialize_RenvatraUpdateAvailablePopupAsMandatory() => throw new NotSupportedException();
        }

        /// <summary>
        /// A popup that closes as soon as it is shown.
        /// </summary>
        private sealed class ClosingPopup : Popup<Unit>
        {
            public ClosingPopup(global::Evtero.Game game) : base(new SceneObject(game))
            {
            }

            public override void OnShow() => DoClose(Unit.Nothing);
        }

        private sealed class NamedPopups : IGiftsPopupControllerUIFactory
        {
            private readonly global::Evtero.Game _game;
            private readonly List<string> _popups;

            public NamedPopups(global::Evtero.Game game, List<string> popups)
            {
                _game = game;
                _popups = popups;
            }

            private Popup<Unit> Named(string name)
            {
                lock (_popups)
                    _popups.Add(name);
                return new ClosingPopup(_game);
            }

            public Popup<Unit> GenericErrorPopup(PopupTextDescriptor descriptor) => Named("GenericError");
            public Popup<Unit> CreateMaintanancePopup(string text) => Named("Maintenance");
            public Popup<Unit> CreateCouponExpired(PopupTextDescriptor descriptor) => Named("CouponExpired");
            public Popup<Unit> CreateGiftCouldNotBeCollectedPopup(PopupTextDescriptor descriptor) => Named("CouldNotBeCollected");
            public Popup<Unit> CreateAllGiftsAreSend(PopupTextDescriptor descriptor) => Named("AllGiftsAreSent");
            public Popup<Unit> CreateErrorPopup() => Named("Error");
            public Popup<Unit> CreateAlreadyCollectedPopup() => Named("AlreadyCollected");
            public Popup<Unit> CreateCollectLimitPopup() => Named("CollectLimit");
            public void SetAccessToken(SF.Common.SocialNetwork.SocialNetworkUserInfo session) { }
        }

        /// <summary>
        /// The package's resources, with the gifts popup's scene in the UI/Common folder.
        /// </summary>
        private sealed class GiftsScene : IResourceManager
        {
            private readonly IResourceManager _package;
            private readonly global::Evtero.Game _game;

            public GiftsScene(IResourceManager package, global::Evtero.Game game)
            {
                _package = package;
                _game = game;
            }

            public int CoordinateSystemHeight => _package.CoordinateSystemHeight;
            public void Dispose() => _package.Dispose();

            public IHierarchicContentManager GetContentManager(string path)
            {
                var package = _package.GetContentManager(path);
                return path == "UI/Common" ? new SceneContent(_game, package) : package;
            }
        }

        private sealed class SceneContent : IHierarchicContentManager
        {
            private readonly global::Evtero.Game _game;
            private readonly IHierarchicContentManager _package;

            public SceneContent(global::Evtero.Game game, IHierarchicContentManager package)
            {
                _game = game;
                _package = package;
            }

            public object Tag { get; set; }
            public IHierarchicContentManager Parent { get; set; }
            public IReadOnlyList<IHierarchicContentManager> Children => new IHierarchicContentManager[0];
            public void AddChild(IHierarchicContentManager manager) { }
            public void RemoveChild(IHierarchicContentManager manager) { }
            public void UnloadHierarchy() { }
            public void UnLoad() { }
            public void Dispose() { }
            public string GetDirectoryName(string path) => Path.GetDirectoryName(path);
            public string GetFileName(string path) => Path.GetFileName(path);
            public string CombinePath(string path1, string path2) => path1 + "/" + path2;
            public Stream OpenStream(string name) => throw new FileNotFoundException(name);
            public object Load(Type type, string name) => Load<object>(name);
            public T Load<T>(ResourceInfo resourceInfo) where T : class => null;
            public object Load(ResourceInfo resourceInfo) => null;

            public T Load<T>(string name) where T : class
            {
                if (name.Contains("sceneFriendsPicker"))
                    return FriendsPicker() as T;
                return name.Contains("sceneSendCollectGifts") ? SendCollectGifts() as T : _package?.Load<T>(name);
            }

            private SceneObject Node(SceneObject node, string id, params SceneObject[] children)
            {
                node.Id = id;
                node.StateMachine = new ExclusiveState();
                foreach (var child in children)
                    node.AddChild(child);
                return node;
            }

            private SceneObject Plain(string id, params SceneObject[] children) => Node(new SceneObject(_game), id, children);
            private SceneObject Text(string id) => Node(new BitmapTextSceneObject(_game, null), id);
            private SceneObject Button(string id) => Node(new Button(_game), id);
            private SceneObject CheckBox(string id) => Node(new CheckBox(_game), id);

            private SceneObject FriendsPicker()
            {
                return Plain("sceneFriendsPicker", Button("CloseBtn"),
                    Plain("Pages",
                        Node(new SpriteSceneObject(_game, null), "Loader"), Plain("PlaceItems"), Node(new TtfTextEdit(_game, null), "FindName"),
                        Node(new ProgressBar(_game), "ScrollBarContainer"), Node(new NinePatchSceneObject(_game, null), "TitleBg"),
                        Text("LevelText"), Text("Line0"), Text("Line1"), CheckBox("PlayingFriendsChb"), Button("GiftAllBtn"), Button("DeleteBtn"), Text("TitleText")));
            }

            private SceneObject SendCollectGifts()
            {
                return Plain("sceneSendCollectGifts",
                    Button("CloseBtn"), Button("SendBtn"), Button("CollectBtn"), Button("EQ2Btn"),
                    Plain("Counter", Text("MsgCount")),
                    Plain("Pages",
                        Plain("Loader", Text("LevelText"), Text("Line0")),
                        Plain("SendListPlaceItems"), Plain("PlaceItems"), Node(new ProgressBar(_game), "ScrollBarContainer"),
                        Button("GiftAllBtn"), Button("InviteFriendsBtn"), Node(new NinePatchSceneObject(_game, null), "TitleBg"),
                        CheckBox("SelectAllChb"), CheckBox("FilterChb"), Text("FriendsCountText"), Text("PlayingFriendsCountText"),
                        Plain("BottomText", Text("small_botom_label"), Text("GiftCountText")),
                        Plain("TRSMode", Plain("VipLabel"), Text("MultiplierText"), Text("MaxCounterText"), Plain("BoostedLabel")),
                        Button("NextBtn"), Text("Line1"), Text("TitleText"), Button("ConnectBtn"), Button("SendGiftsBtn")));
            }
        }

        /// <summary>
        /// Another player of the stand-in, signed in on its own device, who sends gifts.
        /// </summary>
        private sealed class Sender
        {
            private static readonly HttpClient Http = new HttpClient();
            private readonly string _server;
            private string _sessionId;

            public Sender(int port)
            {
                _server = "http://127.0.0.1:" + port + "/";
            }

            public string Id { get; private set; }

            private static async Task<JObject> Post(string url, Dictionary<string, string> fields)
            {
                var response = await Http.PostAsync(url, new FormUrlEncodedContent(fields)).ConfigureAwait(false);
                return JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }

            public async Task Register()
            {
                var answer = await Post(_server + "vs/common", new Dictionary<string, string> { { "cmd", "ALTERNATIVE_REGISTER" }, { "udid", "gift-sender" } });
                Id = (string)answer["result"]["user_id"];
                _sessionId = (string)answer["result"]["session_id"];
            }

            public Task SendCoins(string receiver)
            {
                return Post(_server + "coupon/web/createAndSendCoupon.do", new Dictionary<string, string>
                {
                    { "session_id", _sessionId }, { "recieversCSL", receiver }, { "couponTypeId", "Coins" }, { "userFirstName", "Sam" }
                });
            }
        }

        private static async Task Until(Func<bool> condition)
        {
            for (var waited = 0; !condition(); waited += 20)
            {
                if (waited > 10000)
                    throw new TimeoutException();
                await Task.Delay(20);
            }
        }

        private static FriendGiftItemModel Row(Coupon coupon)
        {
            return new FriendGiftItemModel
            {
                SenderId = coupon.senderSnId,
                SenderName = coupon.senderName,
                CouponType = CouponType.Friend,
                CoinsAmount = coupon.couponValue,
                CouponId = coupon.couponId.ToString(),
                RawCoupon = coupon
            };
        }

        /// <summary>
        /// The gifts controller as the app's container builds it, started on a view context of its
        /// own; collect raises its popup's collect event.
        /// </summary>
        private static async Task Scenario(global::GameServer.Server server, global::Evtero.Game game, List<string> popups, ILifetimeScope scope)
        {
            var session = scope.Resolve<GameSession>();
            var lobby = scope.Resolve<LobbyApi>();
            var sender = new Sender(server.Port);
            await sender.Register();
            await sender.SendCoins(session.Session.UserId);

            var viewContext = scope.Resolve<SF.Common.UI.ViewContext.ViewContext.Factory>()(new SceneObject(game), "gifts");
            var controller = scope.Resolve<ControllerFactory>().CreateEx<GiftsController>().WithContext(viewContext).Build();
            typeof(BareControllerBase).GetField("_stopToken", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, new CancellationTokenSource());
            var popup = typeof(GiftsController).GetField("_popup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller);
            var collect = (Action<GiftListItemModel, GiftButtonRole, Action<GiftButtonRole>>)popup.GetType().GetField("CollectGift", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
            var collected = new List<GiftButtonRole>();

            var listed = (await lobby.GetGifts()).Data.Single(c => c.senderSnId == sender.Id);
            var gift = Row(listed);
            var balance = session.Balance;
            var serverBalance = (await lobby.GetUserInfo(session.Session)).balance;

            collect(gift, GiftButtonRole.Collect, collected.Add);
            await Until(() => collected.Count == 1);
            Assert.Equal(balance + global::GameServer.Server.CoinGiftValue, session.Balance);
            Assert.Equal(serverBalance + global::GameServer.Server.CoinGiftValue, (await lobby.GetUserInfo(session.Session)).balance);
            Assert.Empty((await lobby.GetGifts()).Data);

            // The same coupon again: the server has it as collected, the error popup tells so and
            // nothing is credited.
            collect(gift, GiftButtonRole.Collect, collected.Add);
            await Until(() => popups.Contains("GenericError"));
            Assert.Single(collected);
            Assert.Equal(balance + global::GameServer.Server.CoinGiftValue, session.Balance);
            Assert.Equal(serverBalance + global::GameServer.Server.CoinGiftValue, (await lobby.GetUserInfo(session.Session)).balance);

            // A week later a new gift is listed as expired: it is not collected, only reported.
            await sender.SendCoins(session.Session.UserId);
            server.GiftClock = () => DateTimeOffset.UtcNow.AddDays(8);
            var expired = (await lobby.GetGifts()).Data.Single();
            Assert.True(expired.IsExpired);
            collect(Row(expired), GiftButtonRole.Collect, collected.Add);
            await Until(() => popups.Contains("CouponExpired"));
            Assert.Single(collected);
            Assert.Equal(expired.couponId, (await lobby.GetGifts()).Data.Single().couponId);
            Assert.Equal(serverBalance + global::GameServer.Server.CoinGiftValue, (await lobby.GetUserInfo(session.Session)).balance);

            // A Facebook token without the friends permission: the list's load takes the
            // no-permission way, the system gifts alone on the popup's no-friends page, and the
            // controller goes on, on the user the load would have read.
            session.SetUser(await lobby.GetUserInfo(session.Session));
            var token = Xamarin.Facebook.AccessToken.CurrentAccessToken;
            Xamarin.Facebook.AccessToken.CurrentAccessToken = new Xamarin.Facebook.AccessToken("gifts", new[] { "public_profile" }, new string[0],
                new Java.Util.Date(DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds()));
            try
            {
                await (Task)typeof(GiftsController).GetMethod("LoadAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controller, new object[] { null });
            }
            finally
            {
                Xamarin.Facebook.AccessToken.CurrentAccessToken = token;
            }
            var page = (Delegate)popup.GetType().GetField("_collectTabModeSwitcher", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
            Assert.Equal("Pages_NoFriends", page.Method.Name);
            Assert.False(controller.Result.IsCompleted);
        }

        /// <summary>
        /// A Facebook player without the friends permission: the house gift collected through the
        /// handler its popup item runs, then the invite friends controller started.
        /// </summary>
        private static async Task FacebookScenario(global::Evtero.Game game, ILifetimeScope scope)
        {
            var session = scope.Resolve<GameSession>();
            session.SetUser(await scope.Resolve<LobbyApi>().GetUserInfo(session.Session));
            var controllers = scope.Resolve<ControllerFactory>();
            var viewContexts = scope.Resolve<SF.Common.UI.ViewContext.ViewContext.Factory>();
            var gifts = controllers.CreateEx<GiftsController>().WithContext(viewContexts(new SceneObject(game), "gifts")).Build();
            var popup = typeof(GiftsController).GetField("_popup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gifts);
            var houseGift = (Action<LucyGiftModel, Action>)popup.GetType().GetField("LucyGiftProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
            var balance = session.Balance;
            var collected = false;
            houseGift(new LucyGiftModel { AmountInCoins = global::GameServer.Server.LucyGiftAmount }, () => collected = true);
            await Until(() => collected);
            Assert.Equal(balance + global::GameServer.Server.LucyGiftAmount, session.Balance);

            // The friends can't be read: the picker takes the way of a load that failed, an empty
            // list that closes it, and the game goes on.
            var invite = controllers.CreateEx<InviteFriendsController>().WithContext(viewContexts(new SceneObject(game), "invite")).Build();
            invite.Start();
            await Until(() => invite.Result.IsCompleted);
            Assert.Null(invite.Result.Result);
        }

        [Fact]
        public void AFacebookPlayerWithoutTheFriendsPermissionGetsTheHouseGiftAndAnEmptyInviteList()
        {
            var token = Xamarin.Facebook.AccessToken.CurrentAccessToken;
            Xamarin.Facebook.AccessToken.CurrentAccessToken = new Xamarin.Facebook.AccessToken("invite", new[] { "public_profile" }, new string[0],
                new Java.Util.Date(DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds()));
            try
            {
                using (var server = new global::GameServer.Server())
                {
                    ILifetimeScope authScope = null;
                    Task scenario = null;
                    Arena.RootFlowTests.RunApp(server.Start(0), (game, names) =>
                    {
                        if (scenario == null && authScope != null && names.Contains("LoadController"))
                            scenario = FacebookScenario(game, authScope);
                        return scenario != null && scenario.IsCompleted;
                    }, register: builder => RegisterScenes(builder, new List<string>()), signedIn: scope => authScope = scope);

                    Assert.NotNull(scenario);
                    scenario.GetAwaiter().GetResult();
                }
            }
            finally
            {
                Xamarin.Facebook.AccessToken.CurrentAccessToken = token;
            }
        }

        [Fact]
        public void AFriendsGiftIsCreditedOnceAndAnExpiredOneIsOnlyReported()
        {
            using (var server = new global::GameServer.Server())
            {
                var popups = new List<string>();
                ILifetimeScope authScope = null;
                Task scenario = null;
                Arena.RootFlowTests.RunApp(server.Start(0), (game, names) =>
                {
                    // The load starts once the guest is signed in; it then waits for its screen.
                    if (scenario == null && authScope != null && names.Contains("LoadController"))
                        scenario = Scenario(server, game, popups, authScope);
                    return scenario != null && scenario.IsCompleted;
                }, register: builder => RegisterScenes(builder, popups), signedIn: scope => authScope = scope);

                Assert.NotNull(scenario);
                scenario.GetAwaiter().GetResult();
            }
        }
    }
}
