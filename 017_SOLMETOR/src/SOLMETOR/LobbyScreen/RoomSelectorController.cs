/*
 * Builds and drives the lobby's room selector, which is a scrollable list of room labels and
 * banner items, plus the More Casinos panel that opens it and a tutorial flow that leads the
 * player to one room. OnInitialize creates the selector and a pool of room labels from an icon
 * template. SetCasinos then binds those labels to the rooms in the game list, appends banner
 * labels from the banner repository and stacks them vertically inside the scroll area. OnStart
 * attaches the click, timer and event-aggregator handlers, and OnStop detaches the same handlers.
 * Clicking More Casinos plays the open animation and installs a touch hook whose cancellation
 * closes the selector. HandleTutorial temporarily swaps that click handler for a tutorial one and
 * restores it after completing or when the sync fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using SOLMETOR.Areas.LobbyScreen;
using SOLMETOR.Areas.LobbyScreen.Room;
using SOLMETOR.Areas.MachineScreen.Events;
using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Fsm;
using Evtero.Renderers;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using RemoteResources;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Network;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using UI.Common;
using UI.Lobby;
using UI.Tutorial;

namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// Owns the selector scene and its labels; OnDispose disposes every label in _roomButtons and
    /// then the selector itself.
    /// </summary>
    public class RoomSelectorController : ControllerBase
    {
        private readonly UIFactory _uiFactory;
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly Game _game;
        private readonly InvisibleOverlayFactory _invisibleOverlayFactory;
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly GameSession _gameSession;
        private readonly IOverlayFactory _overlayFactory;
        private readonly ControllerFactory _controllerContext;
        private readonly LobbyApi _lobbyApi;
        private readonly UserSettingsProvider _userSettingsProvider;
        private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly BannersRepository<CasinoBanner> _casinoBannersRepository;
        private readonly WebImageLoader _webImageLoader;
        /// <summary>
        /// Created in OnInitialize, so it is null until the controller has been initialized.
        /// </summary>
        private RoomSelector _roomSelector;
        public RoomSelector RoomSelector { get { return _roomSelector; } }
        private SceneObject _modes;
        private TouchHook _touchHook;
        private ScrollArea _scroll;
        /// <summary>
        /// Holds every label: room labels made from the icon template, which start with ButtonId
        /// MaxCasino, and banner labels rebuilt on each SetCasinos call, whose ButtonIds come after
        /// MaxCasino.
        /// </summary>
        private List<RoomLabel> _roomButtons;
        private RectangularSwipeFilter _swipeFilter;
        /// <summary>
        /// Starts with an empty handler, so raising it works even when no subscriber has been
        /// added.
        /// </summary>
        public event Action<UserMessage> BannerClicked = x => { };
        /// <summary>
        /// Maps a room id to the label bound to it by SetCasinos; only labels in this map get room
        /// click handlers.
        /// </summary>
        private Dictionary<int, RoomLabel> _roomLabelsDict;
        private readonly SyncGamesInfoCommand _syncGamesInfoCommand;
        /// <summary>
        /// Set when the tutorial click starts opening the selector; HandleTutorial clears it, so
        /// later tutorial clicks are ignored until then.
        /// </summary>
        private bool _isAnimating;
        private TaskCompletionSource<bool> _openTcs;
        private TaskCompletionSource<bool> _selectTcs;
        private Arrow _arrow;
        public int TutorialRoomId { get; set; }
        private ActionActivator _activator;

        private Animator _topPanelAnimator;

        public TopPanel TopPanel { get; set; }

        /// <summary>
        /// Added to the navigator root with _swipeFilter while the selector is open;
        /// HideRoomSelector removes both.
        /// </summary>
        private DisablerEventFilter _eventFilter;
        /// <summary>
        /// Height of one template label, used by GetScrollOffset to centre a selected label.
        /// </summary>
        private Size _itemSize;

        private GameTimer _collapseTimer;
        private IDisposable _showSubscribe;
        private IDisposable _hideSubscribe;
        private IDisposable _setPanelSubscribe;
        private IDisposable _enableRightPanelSubscribe;
        private IDisposable _disableRightPanelSubscribe;

        /// <summary>
        /// Records whether the Next button was in an up state when the side panel was disabled, so
        /// EnableRoomSelectorButtons knows whether to restore it.
        /// </summary>
        private bool _hasUpState = false;

        /// <summary>
        /// True after HidePanel has run its animation; OpenAnimationTask and OnStart reset it.
        /// </summary>
        private bool _panelIsHidden = false;

        /// <summary>
        /// Panel show, hide and visibility events are subscribed only when this is true, that is on
        /// 16:10 and 16:9 aspect ratios.
        /// </summary>
        private readonly bool _isCollapsingBehavior;
        /// <summary>
        /// Delay passed to GameTimer in ShowPanel before the panel animates back.
        /// </summary>
        private const float ExpandingTimeOut = 2500;
        /// <summary>
        /// Base ButtonId. Template labels keep it until bound to a room, and banner ids count up
        /// from it, so sorting by ButtonId puts banners after any room id smaller than it.
        /// </summary>
        private const int MaxCasino = 1000000;
        private const float BannerOffset = 0.2f;

        public RoomSelectorController(UIFactory uiFactory, Navigator navigator, NavigationStack navigationStack,
            Game game, InvisibleOverlayFactory invisibleOverlayFactory,
            SessionEventAggregator sessionEventAggregator, GameSession gameSession, IOverlayFactory overlayFactory,
            ControllerFactory controllerContext, LobbyApi lobbyApi, UserSettingsProvider userSettingsProvider, 
            CommandFactory commandFactory, IRemoteResourceManager<int, RemoteResource> remoteResourceManager, AppEventAggregator appEventAggregator,
            ScreenSettings screenSettings, BannersRepository<CasinoBanner> casinoBannersRepository, WebImageLoader webImageLoader)
        {
            _uiFactory = uiFactory;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _game = game;
            _invisibleOverlayFactory = invisibleOverlayFactory;
            _sessionEventAggregator = sessionEventAggregator;
            _gameSession = gameSession;
            _overlayFactory = overlayFactory;
            _controllerContext = controllerContext;
            _lobbyApi = lobbyApi;
            _userSettingsProvider = userSettingsProvider;
            _remoteResourceManager = remoteResourceManager;
            _appEventAggregator = appEventAggregator;
            _casinoBannersRepository = casinoBannersRepository;
            _webImageLoader = webImageLoader;
            // Only the two widescreen aspect types enable the collapsing panel behaviour.
            _isCollapsingBehavior = screenSettings.ScreenRatio.Type == AspectType._16_10 ||
                                    screenSettings.ScreenRatio.Type == AspectType._16_9;

            // Resolved once here and reused by HandleTutorial to refresh game data after the
            // tutorial room is saved.
            _syncGamesInfoCommand = commandFactory.Get<SyncGamesInfoCommand>();
        }

        protected override void OnInitialize()
        {
            // The scroll area is created with an empty size and given the RoomsList touchable
            // area, so its visible region matches that node.
            _roomSelector = _uiFactory.CreateAndInitialize<RoomSelector>();

            _modes = _roomSelector.FindById<SceneObject>("Modes");

            var roomsList = _roomSelector.FindById<SceneObject>("RoomsList");
            _scroll = new ScrollArea(_game, Size.Empty) { WheelSensitivity = 1f };
            _scroll.Initialize();
            _scroll.TouchableArea = roomsList.TouchableArea;
            roomsList.AddChild(_scroll);

            // The icon template is only a source of buttons. Each button is extracted into its own
            // RoomLabel and the template is disposed after that.
            var buttonsObj = _uiFactory.CreateAndInitialize<AllRoomsIcons>();

            _roomButtons = buttonsObj
                .FindByType<Button>()
                .Select(item =>
                {
                    var roomLabel = _uiFactory.CreateAndInitialize<RoomLabel>();
                    // MaxCasino marks a label that is not yet bound to a room; SetCasinos
                    // overwrites it with the room id when a matching room exists.
                    roomLabel.ButtonId = MaxCasino;
                    roomLabel.AddRoomButton(item.ExtractedFromParent());

                    return roomLabel;
                }).ToList();

            // Falls back to an empty size when the template has no buttons, which makes the
            // centring offset in GetScrollOffset zero.
            _itemSize = _roomButtons.FirstOrDefault()?.Size ?? Size.Empty;
            buttonsObj.Dispose();
        }

        /// <summary>
        /// Rebuilds the list from scratch on every call. Old banner labels are disposed, new banner
        /// labels are created, room labels are rebound to the rooms present in games, and the
        /// visible ones are laid out top to bottom.
        /// </summary>
        public async void SetCasinos(IEnumerable<GameModel> games)
        {
            // Timer handlers are detached before any label is disposed or rebound; they are added
            // again only to labels that get laid out below.
            RemoveTimerListener();
            // The rest of the method touches scene objects, so it continues on the game's context.
            await SwitchContext.To(_game);
            // Labels with a UserMessage are banners from a previous call; they are removed from
            // the list and disposed before fresh banners are added.
            var casinos = _roomButtons.Where(r => r.UserMessage != null).ToList();
            if (casinos.Count > 0)
            {
                _roomButtons = _roomButtons.Where(r => r.UserMessage == null).ToList();
                foreach (var c in casinos)
                {
                    c.TimerStopped -= OnCasinoTimerStopped;
                    c.Unsubscribe();
                    c.ExtractedFromParent().Dispose();
                }
            }

            // GetBannersRoomLabel is lazy, so banner labels are created and numbered while
            // AddRange enumerates it.
            _roomButtons.AddRange(GetBannersRoomLabel());
            // Detaches every label from the scroll area so the layout loop can add them again in
            // order.
            foreach (var cb in _roomButtons)
            {
                cb.ExtractedFromParent();
            }

            var items = games.ToList();
            // Each distinct room id in ascending order; for example, games in rooms 3, 1, 3 give
            // 1, 3.
            var columns = items.Select(item => item.Room).Distinct().OrderBy(item => item);

            _roomLabelsDict = new Dictionary<int, RoomLabel>();

            foreach (var roomId in columns)
            {
                // A room is shown only if the template has a button with the id Room{roomId}Btn;
                // rooms without one are skipped.
                var label = _roomButtons.FirstOrDefault(item => item.Button.Id == $"Room{roomId}Btn");
                if (label != null)
                {
                    label.ButtonId = roomId;
                    _roomLabelsDict.Add(roomId, label.ExtractedFromParent());
                }
            }

            // offsetY accumulates label heights to place each label below the previous one;
            // position counts placed labels for draw order.
            var offsetY = 0;
            var position = 0;

            // Clears old click subscriptions so a label rebound to another room does not keep its
            // previous handlers.
            foreach (var r in _roomButtons)
            {
                r.Unsubscribe();
            }

            // Ascending ButtonId puts rooms first and banners after them. For example, rooms 1 and
            // 3 plus one banner, each 120 high, land at y = 0, 120 and 240, leaving offsetY at
            // 360.
            foreach (var roomLabel in _roomButtons.OrderBy(item => item.ButtonId))
            {
                // A template label that is neither bound to a room nor a banner reaches the
                // continue below and is not added to the scroll area.
                var isInDictionary = _roomLabelsDict.ContainsValue(roomLabel);
                var roomStatus = isInDictionary
                    ? new RoomStatus(items.Where(item => item.Room == roomLabel.ButtonId).ToList())
                    : new RoomStatus(new List<GameModel>());

                // Gives the room id for the click handlers; it is only read when isInDictionary is
                // true, so the default entry is never used.
                var dictValue = _roomLabelsDict.FirstOrDefault(item => roomLabel == item.Value);
                // Banner clicks go to HandleBannerClick; room labels get a room click and an
                // open-to-all click that receives the label state.
                if (roomLabel.UserMessage != null)
                {
                    roomLabel.Subscribe(() => HandleBannerClick(roomLabel.UserMessage), _ => { });
                }
                else if (isInDictionary)
                {
                    roomLabel.Subscribe(() =>
                        {
                            SelectRoom(dictValue.Key);
                            _roomSelector.OnRoomSelected(dictValue.Key);
                        },
                        state => OnGameOpenToAllClicked(dictValue.Key, state)
                    );
                }
                else
                    continue;

                // Rooms get a status built from their games, and banners get one built from an
                // empty list.
                roomLabel.SetState(roomStatus);

                roomLabel.TransformModel.Position = new Vector2D(x: 0, y: offsetY);
                // Only laid-out labels get the timer handler again, because RemoveTimerListener
                // detached it from all of them above.
                roomLabel.TimerStopped += OnCasinoTimerStopped;
                offsetY += roomLabel.Size.Height;
                position++;
                // Each later label gets a lower DrawOrder value: -1, -2 and so on.
                roomLabel.DrawOrder = -position;

                _scroll.AddContent(roomLabel.ExtractedFromParent());
            }

            // The scrollable height is the total label height minus the visible height plus 60.
            // For example, 600 of labels in a 400-high area gives 260.
            _scroll.ContentSize = new Rectangle(new Size(0, offsetY - _scroll.TouchableArea.Size.Height + 60));
        }

        /// <summary>
        /// Notifies subscribers, then closes the open selector unless the banner's action is
        /// ACTION_SELECT_LOBBY.
        /// </summary>
        private void HandleBannerClick(UserMessage data)
        {
            BannerClicked?.Invoke(data);
            if (data.message_act_id != UserMessage.MessageAction.ACTION_SELECT_LOBBY)
            {
                HideRoomSelector();
            }
        }

        /// <summary>
        /// Shows a preloader while the banner content loads. Content types other than Image and
        /// Video skip loading, and the preloader is removed right away.
        /// </summary>
        private async void LoadContentForCustomItem(SceneObject container, UserMessage message)
        {
            var preloader = AddPreloader(container);
            switch (message.ContentType)
            {
                case ContentType.Image:
                    await LoadImage(container, message);
                    break;
                case ContentType.Video:
                    await LoadVideo(container, message);
                    break;
            }

            RemovePreloader(preloader, container);
        }

        /// <summary>
        /// The counter is captured by the lambda and incremented only for supported banners, so the
        /// first supported banner gets MaxCasino + 1 even if unsupported ones come before it.
        /// </summary>
        private IEnumerable<RoomLabel> GetBannersRoomLabel()
        {
            var messageId = MaxCasino;
            return _casinoBannersRepository.Banners.Select(m =>
            {
                // Unsupported banners become nulls that the Where below drops.
                if (!m.IsSupported)
                    return null;

                messageId++;

                var item = _uiFactory.CreateAndInitialize<RoomSelectorCustomItem>();

                var roomLabel = _uiFactory.CreateAndInitialize<RoomLabel>();
                roomLabel.UserMessage = m;
                roomLabel.ButtonId = messageId;
                roomLabel.AddRoomButton(item.Button.ExtractedFromParent());

                // Loading starts here without being awaited; the container stays referenced by the
                // loader while the item wrapper is disposed.
                LoadContentForCustomItem(item.Container, m);
                item.Dispose();
                return roomLabel;
            }).Where(l => l != null);
        }

        /// <summary>
        /// Adds the downloaded image to the container, or the default banner graphic if the
        /// download reports failure; both are stretched uniformly and centred horizontally.
        /// </summary>
        private async Task<bool> LoadImage(SceneObject container, UserMessage message)
        {
            var image = new WebImageSceneObject(_game, _webImageLoader);
            var isSuccess = await image.LoadImageAsync(message.message_url);
            if (!isSuccess)
            {
                // Fallback path: the default banner's sprite is sized to the container, and the
                // unused web image is disposed.
                var banner = _uiFactory.CreateAndInitialize<BannerDefault>();
                container.AddChild(banner);
                var spr = banner.FindByType<SpriteRendererSceneObject>().FirstOrDefault();
                if (spr != null)
                {
                    spr.Size = container.Size;
                    if (spr.SpriteRenderer is SpriteRenderer renderer)
                        renderer.StretchMode = StretchMode.Uniform;
                    spr.SpriteRenderer.HorizontalAlignment = HAlignment.Center;
                }

                image.Dispose();
            }
            else
            {
                container.AddChild(image);
                image.Size = container.Size;
                image.NormalSpriteRenderer.StretchMode = StretchMode.Uniform;
                image.NormalSpriteRenderer.HorizontalAlignment = HAlignment.Center;
            }

            // The caller ignores this result.
            return true;
        }

        /// <summary>
        /// Decodes the downloaded stream as a Bink video and fits it to the container. Any
        /// exception during download or creation returns false and leaves the container without
        /// video.
        /// </summary>
        private async Task<bool> LoadVideo(SceneObject container, UserMessage message)
        {
            try
            {
                var videoStream = await _webImageLoader.Load(message.message_url);
                var video = VideoSceneObjectHelper.CreateVideoSceneObjectFromBinkStream(_game, videoStream);
                video.Size = container.Size;
                video.TextureRenderer.StretchMode = StretchMode.Uniform;
                video.TextureRenderer.HorizontalAlignment = HAlignment.Center;
                container.AddChild(video);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void RemovePreloader(SceneObject preloader, SceneObject container)
        {
            container.RemoveChild(preloader, ComponentRemoveMode.Dispose);
        }

        /// <summary>
        /// The preloader is drawn at half scale, and its position is the container's centre; for
        /// example, a 400 by 200 container gives (200, 100).
        /// </summary>
        private SceneObject AddPreloader(SceneObject container)
        {
            var preloader = _uiFactory.CreateAndInitialize<Preloader>();
            preloader.TransformModel.Scale = Vector2D.One * 0.5f;
            preloader.TransformModel.Origin = Vector2D.Zero;
            preloader.TransformModel.Position = new Vector2D(container.Size.Width / 2f, container.Size.Height / 2f);
            preloader.DrawOrder = 10;
            container.AddChild(preloader);
            return preloader;
        }

        /// <summary>
        /// The open-to-all button first selects its room like a normal click and then reports the
        /// label state to the selector.
        /// </summary>
        private void OnGameOpenToAllClicked(int key, LabelState state)
        {
            SelectRoom(key);
            _roomSelector.OnGameSelected(key, state);
        }

        /// <summary>
        /// Marks only labels whose ButtonId equals roomId as selected and scrolls to the last of
        /// them. With no match, all labels are deselected and the scroll stays put.
        /// </summary>
        public void SelectRoom(int roomId)
        {
            RoomLabel selectedLabel = null;
            foreach (var label in _roomButtons)
            {
                var isSelected = roomId == label.ButtonId;
                label.Selected = isSelected;

                if (isSelected)
                {
                    selectedLabel = label;
                }
            }

            if (selectedLabel != null)
            {
                _scroll.ScrollTo(GetScrollOffset(selectedLabel.TransformModel.Position));
            }
        }

        /// <summary>
        /// Centres the label in the visible area, clamps the result to the content height, and adds
        /// 30 when it is positive. For example, y 500, area 400 and item 100 give 500 - 200 + 50 =
        /// 350, then 380.
        /// </summary>
        private Vector2D GetScrollOffset(Vector2D position)
        {
            var val = MathHelper.Clamp(position.Y - _scroll.TouchableArea.Height / 2f + _itemSize.Height / 2f, 0, _scroll.ContentSize.Height);
            return new Vector2D(0f, val > 0 ? val + 30 : val);
        }

        /// <summary>
        /// The null check covers calls made before OnInitialize has built the list.
        /// </summary>
        private void RemoveTimerListener()
        {
            if (_roomButtons != null)
            {
                foreach (var button in _roomButtons)
                {
                    button.TimerStopped -= OnCasinoTimerStopped;
                }
            }
        }

        private void AddTimerListener()
        {
            if (_roomButtons != null)
            {
                foreach (var button in _roomButtons)
                {
                    button.TimerStopped += OnCasinoTimerStopped;
                }
            }
        }

        /// <summary>
        /// A label's timer ending asks session subscribers to refresh the games info.
        /// </summary>
        private void OnCasinoTimerStopped()
        {
            _sessionEventAggregator.UpdateGamesInfo.OnNext(Unit.Nothing);
        }

        /// <summary>
        /// Cancelling the hook raises its Canceled event, which is wired to HideRoomSelector while
        /// the selector is open.
        /// </summary>
        public void CancelTouchHook()
        {
            _touchHook?.Cancel();
        }

        /// <summary>
        /// OnStop removes each handler added here.
        /// </summary>
        protected override void OnStart()
        {
            // Without casino rooms, the More Casinos button is hidden for the whole time the
            // controller runs.
            if (!_gameSession.IsCasinoRoomsEnable())
            {
                _roomSelector.Modes_MoreCasinosBtn_Hide();
            }

            Canvas.AddChild(_roomSelector);
            _roomSelector.MoreCasinos.Clicked += MoreCasinosOnClicked;
            _roomSelector.OptionsButton.Clicked += OptionsButtonClicked;
            AddTimerListener();
            SubscribeToPanelEvents();
            _roomSelector.Next.Clicked += PlayButtonSound;
            _roomSelector.Prev.Clicked += PlayButtonSound;
            _roomSelector.MoreCasinos.Clicked += PlayButtonSound;
            _roomSelector.OptionsButton.Clicked += PlayButtonSound;

            // The panel starts expanded on each start, and any pending collapse timer is stopped.
            _panelIsHidden = false;
            _collapseTimer?.Stop();
        }

        private void PlayButtonSound()
        {
            _appEventAggregator.UISound.OnNext("spin_click");
        }

        private void DisableRightSidePanel()
        {
            DisableRoomSelectorButtons();
        }

        private void EnableRightSidePanel(bool force, bool isAutospin)
        {
            EnableRoomSelectorButtons(force, isAutospin);
        }

        /// <summary>
        /// The show, hide and visibility-state events only exist for the collapsing layout, while
        /// enable and disable apply to all aspect ratios.
        /// </summary>
        private void SubscribeToPanelEvents()
        {
            if (_isCollapsingBehavior)
            {
                _showSubscribe = _appEventAggregator.RoomPanelShow.WeakSubscribe(this, (c, v) => { ShowPanel(v); });
                _hideSubscribe = _appEventAggregator.RoomPanelHide.WeakSubscribe(this, (c, v) => { HidePanel(); });
                _setPanelSubscribe = _appEventAggregator.RoomPanelSetVisibilityState.WeakSubscribe(this,
                    (c, v) => { SetPanel(v); });
            }

            _enableRightPanelSubscribe = _appEventAggregator.EnableRightSidePanel.WeakSubscribe(this, (h, d) => EnableRightSidePanel(d.Item1, d.Item2));
            _disableRightPanelSubscribe = _appEventAggregator.DisableRightSidePanel.WeakSubscribe(this, (h, d) => DisableRightSidePanel());
        }

        private void UnsubscribeFromPanelEvents()
        {
            _showSubscribe?.Dispose();
            _hideSubscribe?.Dispose();
            _setPanelSubscribe?.Dispose();
            _enableRightPanelSubscribe.Dispose();
            _disableRightPanelSubscribe.Dispose();
        }

        /// <summary>
        /// true moves the More Casinos button to its in-game up state and closes the modes node;
        /// false puts both into their collapsed in-game state.
        /// </summary>
        private void SetPanel(bool isExpanded)
        {
            if (isExpanded)
            {
                _roomSelector.Modes_MoreCasinosBtn_UpInGame();
                _roomSelector.Modes_Close();
            }
            else
            {
                _roomSelector.Modes_MoreCasinosBtn_CollapseInGame();
                _roomSelector.Modes_CollapseInGame();
            }
        }

        /// <summary>
        /// Stops a pending re-expand first. If the panel is already hidden, it only reapplies the
        /// collapsed button state; otherwise it runs both transitions together.
        /// </summary>
        private async void HidePanel()
        {
            _collapseTimer?.Stop();
            if (_panelIsHidden)
            {
                _roomSelector.Modes_MoreCasinosBtn_CollapseInGame();
                return;
            }

            _panelIsHidden = true;

            // The Options button is blocked during the animation and then gets back its earlier
            // touchability rather than being forced on.
            var prevButtonsIsTouchable = _roomSelector.OptionsButton.IsTouchable;
            _roomSelector.OptionsButton.IsTouchable = false;

            var animationTask1 = _roomSelector.MoreCasinos
                .PostStateMachineEventAsync("transiton_to_expand");

            var animationTask2 = _modes.PostStateMachineEventAsync("transiton_to_expand");

            await Task.WhenAll(animationTask1, animationTask2);
            _roomSelector.OptionsButton.IsTouchable = prevButtonsIsTouchable;
        }

        /// <summary>
        /// During autospins the request is ignored. Otherwise the button collapses and a fresh
        /// timer runs OpenAnimationTask after ExpandingTimeOut, so each new call restarts the
        /// delay.
        /// </summary>
        private void ShowPanel(bool isAutospins)
        {
            if (isAutospins)
                return;

            _collapseTimer?.Stop();
            _roomSelector.Modes_MoreCasinosBtn_CollapseInGame();
            _collapseTimer = new GameTimer(ExpandingTimeOut);

            _collapseTimer.Elapsed += async () =>
            {
                await OpenAnimationTask();
            };

            _collapseTimer.Start();
        }

        /// <summary>
        /// Clears _panelIsHidden before animating so a later HidePanel call animates again instead
        /// of taking its early return.
        /// </summary>
        private async Task OpenAnimationTask()
        {
            _panelIsHidden = false;
            var prevButtonsIsTouchable = _roomSelector.OptionsButton.IsTouchable;
            _roomSelector.OptionsButton.IsTouchable = false;

            var animationTask1 = _roomSelector.MoreCasinos
                .PostStateMachineEventAsync("transiton_to_collapse");

            var animationTask2 = _modes.PostStateMachineEventAsync("transiton_to_collapse");

            await Task.WhenAll(animationTask1, animationTask2);
            _roomSelector.OptionsButton.IsTouchable = prevButtonsIsTouchable;
        }

        /// <summary>
        /// Cancels any scheduled re-expand and runs the animation immediately.
        /// </summary>
        private async void OptionsButtonClicked()
        {
            _collapseTimer?.Stop();
            await OpenAnimationTask();
        }

        /// <summary>
        /// Restores the up states only if DisableRoomSelectorButtons saw Next in an up state, or if
        /// force is set. During autospins the flag is kept, so a later enable can still restore the
        /// states.
        /// </summary>
        private void EnableRoomSelectorButtons(bool force, bool isAutospins)
        {
            if (force)
                _hasUpState = true;

            if (_hasUpState && !isAutospins)
            {
                // The legacy layout only has a Next button to restore; with casino rooms the Next,
                // Prev, More Casinos and Option buttons are all raised.
                if (!_gameSession.IsCasinoRoomsEnable())
                {
                    _roomSelector.Modes_MoreCasinosBtn_NextLegacy();
                    _roomSelector.Modes_MoreCasinosBtn_NextBtn_UpLegacy();
                }
                else
                {
                    _roomSelector.Modes_MoreCasinosBtn_NextBtn_Up();
                    _roomSelector.Modes_MoreCasinosBtn_PrevBtn_Up();
                    _roomSelector.Modes_MoreCasinosBtn_Up();
                    _roomSelector.Modes_MoreCasinosBtn_UpInGame();
                    _roomSelector.Modes_MoreCasinosBtn_OptionBtn_Up();
                }

                _hasUpState = false;
            }

            // With casino rooms and no autospins, the in-game up state is reapplied even when
            // nothing was recorded.
            if (_gameSession.IsCasinoRoomsEnable() && !isAutospins) _roomSelector.Modes_MoreCasinosBtn_UpInGame();
        }

        private void DisableRoomSelectorButtons()
        {
            // The state is sampled only when not yet recorded. Otherwise a second disable would
            // see the disabled state and lose the first one: up, disable, disable, enable still
            // restores up.
            if (!_hasUpState)
                _hasUpState = _roomSelector.Next.StateMachine.GetActiveStates()
                    .Any(s => s.Id == "up" || s.Id == "up_legacy");

            if (!_gameSession.IsCasinoRoomsEnable())
            {
                _roomSelector.Modes_MoreCasinosBtn_NextLegacy();
                _roomSelector.Modes_MoreCasinosBtn_NextBtn_DisLegacy();
            }
            else
            {
                _roomSelector.Modes_MoreCasinosBtn_NextBtn_Dis();
                _roomSelector.Modes_MoreCasinosBtn_PrevBtn_Dis();
                _roomSelector.Modes_MoreCasinosBtn_DisInGame();
                _roomSelector.Modes_MoreCasinosBtn_OptionBtn_Dis();
            }
        }

        /// <summary>
        /// Opens the selector. Next and Prev are disabled and More Casinos is blocked until
        /// HideRoomSelector re-enables it.
        /// </summary>
        private async void MoreCasinosOnClicked()
        {
            _roomSelector.OnSelectorOpen();

            _roomSelector.Modes_MoreCasinosBtn_NextBtn_Dis();
            _roomSelector.Modes_MoreCasinosBtn_PrevBtn_Dis();

            _roomSelector.MoreCasinos.IsTouchable = false;

            // Item1 is the modes state-machine open transition and Item2 is the row and title
            // animation; the touch hook is installed between the two awaits.
            var openAnimTask = OpenAnimation();
            await openAnimTask.Item1;
            // The hook covers _modes, and its cancellation closes the selector.
            _touchHook = new TouchHook("PromotionTooltip", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment, _modes);

            _touchHook.Canceled += HideRoomSelector;

            if (_touchHook != null)
            {
                // While open, swipes are limited to the modes area and long-touch events are
                // disabled at the navigator root.
                _swipeFilter = new RectangularSwipeFilter(RectangularTouchFilter.Mode.Enable, _modes);
                _eventFilter = new DisablerEventFilter(typeof(LongTouchEvent));
                _navigator.Root.EventFilters.Add(_swipeFilter);
                _navigator.Root.EventFilters.Add(_eventFilter);
                _touchHook.Add(ignoreHitTest: true);
            }
            
            // Returns only after the rows and title have finished animating in.
            await openAnimTask.Item2;
        }

        /// <summary>
        /// Counts games the player can open: embedded, or not needing an app update and downloaded
        /// without a pending update; and in both cases also unlocked, not coming soon, not in
        /// maintenance and supported by code.
        /// </summary>
        private async void HideRoomSelector()
        {
            var count = _gameSession.Games.All.Count(x => (!x.AppUpdateRequired && 
                    _remoteResourceManager.IsDownloaded(x.GameId) && 
                    !_remoteResourceManager.GetStatus(x.GameId).HasUpdate || Array.IndexOf(GameModel.EmbeddedGameId, x.GameId) != -1) && 
                !x.IsLocked && 
                !x.IsComingSoon && 
                !x.IsMaintenance && 
                x.IsSupportedByCode);
            
            // The selector closes before the buttons are re-enabled, so More Casinos cannot be
            // clicked again during the close animation.
            await CloseAnimation();
            _roomSelector.MoreCasinos.IsTouchable = true;

            // Next and Prev stay disabled from MoreCasinosOnClicked unless more than one game is
            // playable.
            if (count > 1)
            {
                _roomSelector.Modes_MoreCasinosBtn_NextBtn_Up();
                _roomSelector.Modes_MoreCasinosBtn_PrevBtn_Up();
            }

            _navigator.Root.EventFilters.Remove(_swipeFilter);
            _navigator.Root.EventFilters.Remove(_eventFilter);

            // The handler is detached before disposing, and the field is cleared so
            // CancelTouchHook does nothing afterwards.
            if (_touchHook != null)
            {
                _touchHook.Canceled -= HideRoomSelector;
                _touchHook.Dispose();
                _touchHook = null;
            }
        }

        private async Task CloseAnimation()
        {
            await PlayAnimation("close_anim", "close");
        }

        /// <summary>
        /// Applied to every label, laid out or not; the tutorial uses it to block open-to-all
        /// clicks.
        /// </summary>
        public void DisableGameOpenToAllClick()
        {
            foreach (var room in _roomButtons)
            {
                room.DisableGameOpenToAllButton();
            }
        }

        public void EnableGameOpenToAllClick()
        {
            foreach (var room in _roomButtons)
            {
                room.EnableGameOpenToAllButton();
            }
        }

        /// <summary>
        /// Builds the slide-in for every label in ButtonId order plus the title drop, then starts
        /// the modes open transition. It returns both tasks so callers decide what to wait for.
        /// </summary>
        private Tuple<Task, Task<bool>> OpenAnimation()
        {
            var positionDict = new Dictionary<RoomLabel, Vector2D>();

            // Ends any animation still running from a previous open before replacing the
            // activator.
            _activator?.End();
            _activator = new ActionActivator(_modes.FramePulse);

            var rowsAnims = new List<AbstractIntervalAction>();

            foreach (var roomLabel in _roomButtons.OrderBy(item => item.ButtonId))
            {
                // All labels are hidden up front, and each becomes visible only when its turn in
                // the sequence arrives.
                roomLabel.Visible = false;

                positionDict.Add(roomLabel, roomLabel.TransformModel.Position);
                rowsAnims.Add(new FuncIntervalAction(() => { roomLabel.Visible = true; }));

                // Each row slides up by its own height. For example, a label at y 120 and height
                // 120 moves from 240 to 120, and rows animate one after another.
                var countDownInterval = new InterpolateIntervalAction<float>()
                    .WithParameters(200, roomLabel.TransformModel.Position.Y + roomLabel.Size.Height, roomLabel.TransformModel.Position.Y, MathHelper.LinearInterpolation);
                countDownInterval.ValueChange += v => { roomLabel.TransformModel.Position = new Vector2D(0, v); };
                rowsAnims.Add(countDownInterval);
                // Snaps the label back to the position recorded before the animation, so the final
                // layout matches what SetCasinos set.
                rowsAnims.Add(new FuncIntervalAction(() => { roomLabel.TransformModel.Position = positionDict[roomLabel]; }));
            }

            // The title drops 100 from above its current Y, for example from -50 to 50, in
            // parallel with the whole row sequence.
            var singleAnimation = new InterpolateIntervalAction<float>()
                .WithParameters(400, _roomSelector.Title.TransformModel.Position.Y - 100, _roomSelector.Title.TransformModel.Position.Y, MathHelper.LinearInterpolation);
            singleAnimation.ValueChange += v => { _roomSelector.Title.TransformModel.Position = new Vector2D(_roomSelector.Title.TransformModel.Position.X, v); };

            var tcs = new TaskCompletionSource<bool>();

            // tcs completes only after both the title and all rows have finished.
            _activator.Action = new SequenceInterval(new ParallelInterval(singleAnimation, new SequenceInterval(rowsAnims)),
                new FuncIntervalAction(() => tcs.TrySetResult(true)));

            _activator.Start();

            return new Tuple<Task, Task<bool>>(PlayAnimation("open_anim", "open"), tcs.Task);
        }

        /// <summary>
        /// An invisible overlay stays shown while the initial event's transition is awaited; the
        /// final event is then posted without waiting, inside the overlay scope.
        /// </summary>
        private async Task PlayAnimation(string initialAnimationName, string finalAnimationName = null)
        {
            using (_invisibleOverlayFactory.Show(ViewContext))
            {
                await _modes.PostStateMachineEventAsync(initialAnimationName);

                if (finalAnimationName != null)
                {
                    _modes.PostStateMachineEvent(finalAnimationName);
                }
            }
        }

        /// <summary>
        /// Builds the tutorial arrow, posts its show event and gives it a high DrawOrder of 1000.
        /// </summary>
        private Arrow CreateArrow()
        {
            var arrow = _uiFactory.CreateAndInitialize<Arrow>();
            arrow.FindById<SceneObject>("Modes").PostStateMachineEvent("show_to_btn_more_casinos");
            arrow.DrawOrder = 1000;
            return arrow;
        }

        /// <summary>
        /// Runs the tutorial room unlock. It saves TutorialRoomId to the lobby data saver, syncs
        /// games, and shows an unlock popup for a newly temporarily unlocked game; click handlers
        /// are swapped back at the end.
        /// </summary>
        public async Task HandleTutorial()
        {
            SetupTutorial();
            // The registered cancel handler does nothing and is unregistered on both the normal
            // and the sync-failure exit.
            var cancelHandler = new ActionCancellable(() => { });
            _navigationStack.Register(cancelHandler);
            using (_overlayFactory.Show(ViewContext))
            {
                // A snapshot from before the sync, used later to tell which temporary unlocks are
                // new.
                var oldUnlockedGames = _gameSession.Games.FindTemporaryUnlocked();

                // Failures of the data-saver write and read are ignored and the tutorial
                // continues.
                try
                {
                    await _lobbyApi.DataSaverPost("OPEN_ROOM_TYPE", TutorialRoomId);
                }
                catch { }
                try
                {
                    // A nonzero stored value causes TutorialRoomId to be written into the
                    // IsTutorialShown setting.
                    var isShown = await _lobbyApi.DataSaverGet("OPEN_ROOM_TYPE");
                    if (isShown != 0)
                        _userSettingsProvider.GetProperty("IsTutorialShown", 0).Value = TutorialRoomId;
                }
                catch { }

                // A sync failure undoes the tutorial wiring and rethrows; the overlay is closed as
                // the using block exits.
                try
                {
                    await _syncGamesInfoCommand.Execute(ViewContext, StopToken);
                }
                catch
                {
                    DismissTutorial();
                    _navigationStack.Unregister(cancelHandler);
                    _isAnimating = false;
                    throw;
                }

                GameModel[] lst = _gameSession.Games.FindTemporaryUnlocked();

                // Games unlocked now but not before; for example, old {A} and new {A, B} give {B}.
                var newUnlockedGames = lst.Where(item => !oldUnlockedGames.Any(old => item.GameId == old.GameId));

                var newUnlockedGamesValue = newUnlockedGames as GameModel[] ?? newUnlockedGames.ToArray();

                // If nothing new appeared, the popup falls back to all temporarily unlocked games,
                // so old {A} and new {A} still show A.
                if (!newUnlockedGamesValue.Any())
                {
                    newUnlockedGamesValue = lst;
                }

                try
                {
                    if (newUnlockedGamesValue.Any())
                    {
                        var gameModel = newUnlockedGamesValue.First();

                        // Floor takes priority and gives a room-mode popup; GiveStatus alone gives
                        // a machine-mode popup; with neither feature, no popup is shown.
                        if (_gameSession.IsFeatureEnabled(GameFeature.Floor))
                        {
                            await this.CreateAndAddController<HandleRoomUnlockedController, NewRoomUnlockedPopupDestination>(_controllerContext, _overlayFactory,
                                c =>
                                {
                                    c.Mode = HandleRoomUnlockedControllerMode.Room;
                                    c.Game = gameModel;
                                    c.OpenInRoomRemainTime = gameModel.OpenInRoomRemainTime;
                                });
                        }
                        else if (_gameSession.IsFeatureEnabled(GameFeature.GiveStatus))
                        {
                            await this.CreateAndAddController<HandleRoomUnlockedController, NewRoomUnlockedPopupDestination>(_controllerContext, _overlayFactory,
                                c =>
                                {
                                    c.Mode = HandleRoomUnlockedControllerMode.Machine;
                                    c.Game = gameModel;
                                    c.OpenInRoomRemainTime = gameModel.OpenInRoomRemainTime;
                                });
                        }
                    }
                }
                catch { }
                finally
                {
                    // Runs whether or not the popup failed, so subscribers always refresh games
                    // info after the tutorial.
                    _sessionEventAggregator.UpdateGamesInfo.OnNext(Unit.Nothing);
                }
            }

            DismissTutorial();
            _navigationStack.Unregister(cancelHandler);

            _isAnimating = false;
        }

        /// <summary>
        /// Re-enables open-to-all clicks and puts the normal More Casinos handler back in place of
        /// the tutorial one.
        /// </summary>
        private void DismissTutorial()
        {
            EnableGameOpenToAllClick();
            _roomSelector.MoreCasinos.Clicked -= MoreCasinosTutorialOnClicked;
            _roomSelector.MoreCasinos.Clicked += MoreCasinosOnClicked;
        }

        /// <summary>
        /// Blocks open-to-all clicks and routes More Casinos clicks to the tutorial handler;
        /// DismissTutorial reverses both.
        /// </summary>
        private void SetupTutorial()
        {
            DisableGameOpenToAllClick();
            _roomSelector.MoreCasinos.Clicked -= MoreCasinosOnClicked;
            _roomSelector.MoreCasinos.Clicked += MoreCasinosTutorialOnClicked;
        }

        /// <summary>
        /// Tutorial version of the open click: it waits for the selected room instead of installing
        /// the touch hook, and _isAnimating blocks repeated clicks.
        /// </summary>
        private async void MoreCasinosTutorialOnClicked()
        {
            if (_isAnimating)
                return;

            _isAnimating = true;
            _roomSelector.RoomSelected += OnRoomSelected;

            _arrow?.ExtractedFromParent();

            var openAnimTask = OpenAnimation();
            await openAnimTask.Item1;
            await openAnimTask.Item2;
            // Completes only if an open source has been assigned.
            _openTcs?.SetResult(true);
        }

        /// <summary>
        /// Selections of other rooms are ignored and the handler stays attached; only
        /// TutorialRoomId closes the selector and detaches it.
        /// </summary>
        private async void OnRoomSelected(int roomId)
        {
            if (roomId == TutorialRoomId)
            {
                _roomSelector.RoomSelected -= OnRoomSelected;
                _arrow?.ExtractedFromParent();
                await CloseAnimation();

                _selectTcs?.SetResult(true);
            }
        }

        /// <summary>
        /// Reverses OnStart: it detaches every handler added there, stops the collapse timer and
        /// closes the modes node.
        /// </summary>
        protected override void OnStop()
        {
            RemoveTimerListener();

            Canvas.RemoveChild(_roomSelector);
            _roomSelector.MoreCasinos.Clicked -= MoreCasinosOnClicked;
            _roomSelector.OptionsButton.Clicked -= OptionsButtonClicked;
            UnsubscribeFromPanelEvents();
            _roomSelector.Next.Clicked -= PlayButtonSound;
            _roomSelector.Prev.Clicked -= PlayButtonSound;
            _roomSelector.MoreCasinos.Clicked -= PlayButtonSound;
            _roomSelector.OptionsButton.Clicked -= PlayButtonSound;

            _collapseTimer?.Stop();
            _roomSelector.Modes_Close();
        }

        /// <summary>
        /// Labels are extracted from the scroll area before being disposed, which covers both
        /// laid-out and unused labels.
        /// </summary>
        protected override void OnDispose()
        {
            if (_roomButtons != null)
            {
                foreach (var roomButton in _roomButtons)
                {
                    roomButton.ExtractedFromParent().Dispose();
                }

                _roomButtons.Clear();
            }

            _roomLabelsDict?.Clear();
            _roomSelector?.Dispose();
        }
    }
}
