using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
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
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.UI;
using Communicator.Core;
using Evtero;
using Evtero.Content;
using Evtero.Fsm;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Newtonsoft.Json.Linq;
using SF.Common.Resources;
using SF.Common.UI;
using SOLMETOR;
using SOLMETOR.Areas.LobbyScreen.Gifts;
using SOLMETOR.LobbyScreen.Gifts;
using SOLMETOR.Modules;
using Xunit;

namespace Game.Tests.Areas
{
    /// <summary>
    /// The gifts page in the program: the app signed in against the game server stand-in, the page
    /// opened by the lobby's command through the app's container; a guest's list loaded without the
    /// friends permission and its Facebook connect, then a Facebook player's friend's gift listed
    /// and collected through the handler the popup's collect event runs.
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
        /// The gifts page as the lobby opens it, through its command over the app's root controller,
        /// on the user and features the load would have read; answers the gifts controller once its
        /// popup is on screen.
        /// </summary>
        private static async Task<GiftsController> OpenGiftPage(TelraniaSlotsGame game, ILifetimeScope scope)
        {
            var session = scope.Resolve<GameSession>();
            var lobby = scope.Resolve<LobbyApi>();
            session.SetUser(await lobby.GetUserInfo(session.Session));
            session.SetFeatures(await lobby.GetFeatures(SF.Common.Utils.EnumExt.EnumToArray<BRITEVEX.Shared.API.Model.Lobby.GameFeature>()));
            // The house gift intro, whose scene the package lacks, is behind this player.
            scope.Resolve<GamerSettings>().IsGiftCollected.Value = true;
            var root = (SF.Common.Controllers.Infra.ControllerBase)typeof(ClassicVegasSlotsGame).GetField("_rootController", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            var opened = scope.Resolve<CommandFactory>().Get<OpenGiftPageCommand>().Execute(root);
            await Until(() => opened.IsFaulted || (root.CurrentController is GiftsController gifts && ((SceneObject)Field(gifts, "_popup")).Parent != null));
            Assert.False(opened.IsFaulted);
            return (GiftsController)root.CurrentController;
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// A Facebook player opens the gifts page: the friend's gift is listed and collected once, a
        /// second collect's popup comes over the open page, and an expired gift is only reported.
        /// </summary>
        private static async Task Scenario(global::GameServer.Server server, TelraniaSlotsGame game, List<string> popups, ILifetimeScope scope)
        {
            var session = scope.Resolve<GameSession>();
            var lobby = scope.Resolve<LobbyApi>();
            var sender = new Sender(server.Port);
            await sender.Register();
            await sender.SendCoins(Xamarin.Facebook.StandInUser.Id);
            var controller = await OpenGiftPage(game, scope);
            var balance = session.Balance;
            var serverBalance = (await lobby.GetUserInfo(session.Session)).balance;
            var collect = (Action<GiftListItemModel, GiftButtonRole, Action<GiftButtonRole>>)Field(Field(controller, "_popup"), "CollectGift");
            var collected = new List<GiftButtonRole>();
            Func<GiftListItemModel> listed = () => ((GiftListItemModel[])Field(controller, "_giftsModel"))?.SingleOrDefault(g => g.SenderId == sender.Id);
            await Until(() => listed() != null);
            var gift = listed();

            collect(gift, GiftButtonRole.Collect, collected.Add);
            await Until(() => collected.Count == 1);
            Assert.Equal(balance + global::GameServer.Server.CoinGiftValue, session.Balance);
            Assert.Equal(serverBalance + global::GameServer.Server.CoinGiftValue, (await lobby.GetUserInfo(session.Session)).balance);
            Assert.Empty((await lobby.GetGifts()).Data);

            // The same coupon again: the server has it as collected, the error popup tells so over
            // the open gifts page and nothing is credited.
            collect(gift, GiftButtonRole.Collect, collected.Add);
            await Until(() => popups.Contains("GenericError"));
            Assert.NotNull(((SceneObject)Field(controller, "_popup")).Parent);
            Assert.Single(collected);
            Assert.Equal(balance + global::GameServer.Server.CoinGiftValue, session.Balance);
            Assert.Equal(serverBalance + global::GameServer.Server.CoinGiftValue, (await lobby.GetUserInfo(session.Session)).balance);

            // A week later a new gift is listed as expired: it is not collected, only reported.
            await sender.SendCoins(Xamarin.Facebook.StandInUser.Id);
            server.GiftClock = () => DateTimeOffset.UtcNow.AddDays(8);
            var expired = (await lobby.GetGifts()).Data.Single();
            Assert.True(expired.IsExpired);
            collect(Row(expired), GiftButtonRole.Collect, collected.Add);
            await Until(() => popups.Contains("CouponExpired"));
            Assert.Single(collected);
            Assert.Equal(expired.couponId, (await lobby.GetGifts()).Data.Single().couponId);
            Assert.Equal(serverBalance + global::GameServer.Server.CoinGiftValue, (await lobby.GetUserInfo(session.Session)).balance);
        }

        /// <summary>
        /// A Facebook player's friend's gift listed and left until it expires: its collect is refused
        /// by the server, the error popup tells so, and the gift is not taken as collected.
        /// </summary>
        private static async Task ExpiringScenario(global::GameServer.Server server, TelraniaSlotsGame game, List<string> popups, ILifetimeScope scope)
        {
            var sender = new Sender(server.Port);
            await sender.Register();
            await sender.SendCoins(Xamarin.Facebook.StandInUser.Id);
            var controller = await OpenGiftPage(game, scope);
            var collect = (Action<GiftListItemModel, GiftButtonRole, Action<GiftButtonRole>>)Field(Field(controller, "_popup"), "CollectGift");
            var collected = new List<GiftButtonRole>();
            Func<GiftListItemModel> listed = () => ((GiftListItemModel[])Field(controller, "_giftsModel"))?.SingleOrDefault(g => g.SenderId == sender.Id);
            await Until(() => listed() != null);

            server.GiftClock = () => DateTimeOffset.UtcNow.AddDays(8);
            collect(listed(), GiftButtonRole.Collect, collected.Add);
            await Until(() => popups.Contains("GenericError"));
            await Task.Delay(200);
            Assert.Empty(collected);
        }

        /// <summary>
        /// A guest with a Facebook token that lacks the friends permission: the list's load takes
        /// the no-permission way, the system gifts alone on the popup's no-friends page, and the
        /// page stays; connecting Facebook from it starts the social login over the open page.
        /// </summary>
        private static async Task GuestScenario(TelraniaSlotsGame game, List<string> names, ILifetimeScope scope)
        {
            var controller = await OpenGiftPage(game, scope);
            var popup = Field(controller, "_popup");
            await (Task)typeof(GiftsController).GetMethod("LoadAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controller, new object[] { null });
            Assert.Equal("Pages_NoFriends", ((Delegate)Field(popup, "_collectTabModeSwitcher")).Method.Name);

            ((Action)Field(popup, "ConnectToFacebookClicked"))();
            await Until(() =>
            {
                lock (names)
                    return names.Contains("SocialNetworkLoginController");
            });
            Assert.False(controller.Result.IsCompleted);
        }

        /// <summary>
        /// Runs the app with the player signed in the way given, holding a Facebook token with the
        /// permissions given (none: no token), and runs the scenario once the load waits for its
        /// screen.
        /// </summary>
        private static void Run(int port, LoginMode login, string[] facebookPermissions, List<string> popups, Func<TelraniaSlotsGame, List<string>, ILifetimeScope, Task> run)
        {
            var token = Xamarin.Facebook.AccessToken.CurrentAccessToken;
            Xamarin.Facebook.AccessToken.CurrentAccessToken = facebookPermissions == null ? null : new Xamarin.Facebook.AccessToken("gifts", facebookPermissions, new string[0],
                new Java.Util.Date(DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds()));
            try
            {
                ILifetimeScope authScope = null;
                Task scenario = null;
                Arena.RootFlowTests.RunApp(port, (game, names) =>
                {
                    if (scenario == null && authScope != null && names.Contains("LoadController"))
                        scenario = run(game, names, authScope);
                    return scenario != null && scenario.IsCompleted;
                }, register: builder => RegisterScenes(builder, popups), signedIn: scope =>
                {
                    authScope = scope;
                    scope.Resolve<AppSettings>().LastLoginType.Value = login;
                });

                Assert.NotNull(scenario);
                scenario.GetAwaiter().GetResult();
            }
            finally
            {
                Xamarin.Facebook.AccessToken.CurrentAccessToken = token;
            }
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
            var houseGift = (Action<LucyGiftModel, Action>)Field(Field(gifts, "_popup"), "LucyGiftProcess");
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
            using (var server = new global::GameServer.Server())
            {
                Run(server.Start(0), LoginMode.Standalone, new[] { "public_profile" }, new List<string>(), (game, names, scope) => FacebookScenario(game, scope));
            }
        }

        [Fact]
        public void AGiftThatExpiresBeforeItsCollectIsNotTakenAsCollected()
        {
            using (var server = new global::GameServer.Server())
            {
                var popups = new List<string>();
                Run(server.Start(0), LoginMode.Facebook, new[] { "public_profile", "user_friends" }, popups, (game, names, scope) => ExpiringScenario(server, game, popups, scope));
            }
        }

        [Fact]
        public void AFriendsGiftIsCreditedOnceAndAnExpiredOneIsOnlyReported()
        {
            using (var server = new global::GameServer.Server())
            {
                var port = server.Start(0);
                var popups = new List<string>();
                Run(port, LoginMode.Standalone, new[] { "public_profile" }, popups, (game, names, scope) => GuestScenario(game, names, scope));
                // A Facebook player who has given the game the friends permission before.
                Run(port, LoginMode.Facebook, new[] { "public_profile", "user_friends" }, popups, (game, names, scope) => Scenario(server, game, popups, scope));
            }
        }
    }
}
