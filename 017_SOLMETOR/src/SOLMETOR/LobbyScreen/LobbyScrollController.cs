/*
 * Builds and drives the lobby's horizontal machine scroller: game models are grouped by room, laid
 * out left to right with a separator after each room, and paired with a second background scroller
 * that follows them. OnStart syncs the game list, creates the banner and calls InitializeLobby,
 * which computes the per-room boundary and position arrays that every later scroll, navigation and
 * lookup method reads. Each scroll event maps the content offset to a room index, moves the
 * background scroller, sets each room background's parallax progress and animates the nearest
 * separator. Cached cabinet buttons outlive rebuilds, and ClearScrolls tears down the previous
 * layout before each rebuild and on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core;
using SOLMETOR.Arena;
using SOLMETOR.Areas.LobbyScreen;
using SOLMETOR.Areas.LobbyScreen.GameIcon;
using SOLMETOR.Areas.LobbyScreen.Gifts;
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.Env;
using SF.Common.EventStreaming;
using SF.Common.Logging;
using SF.Common.Resources;
using SF.Common.Utils;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common.Model;
using SelectMachineIcon = room0.Room.Icon;
using BRITEVEX.Shared.API;
using RemoteResources;
using Evtero.Components;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.UI;
using UI.Common;
using XLog;

namespace SOLMETOR.LobbyScreen
{
	public class LobbyScrollController : ControllerBase
	{
		private static readonly Logger Log = LogManager.Default.GetLogger(nameof(LobbyScrollController));

		/// <summary>
		/// Completed with true at the end of OnStart, on both the success and the return-to-login
		/// path, so LoadTask awaiters always resume.
		/// </summary>
		private readonly TaskCompletionSource<bool> _loadCompleteSource = new TaskCompletionSource<bool>();
		/// <summary>
		/// Starts at -1 so the first unsuppressed scroll event always raises OnRoomChanged.
		/// </summary>
		private int _currentRoomIndex = -1;
		/// <summary>
		/// Set only for the duration of SetCurrentPosition, so scroll events handled inside that
		/// call do not raise OnRoomChanged.
		/// </summary>
		private bool _isScrollManually;
		private const int SeparatorOffset = 100;
		private readonly UIFactory _uiFactory;
		private readonly GameSession _gameSession;
		private readonly CommandFactory _commandFactory;
		private readonly Game _game;
		private readonly BannerFactory _bannerFactory;
		private readonly ControllerFactory _controllerFactory;
		private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
		private readonly IResourceManager _resourceManager;
		private readonly RoomFeaturePathHelper _roomFeaturePathHelper;
		private readonly RemoteResourceTypeResolver _remoteResourceTypeResolver;
		private readonly IEventStreaming _eventStreaming;
		private readonly RoomSettingsRepository _roomSettingsRepository;
		private readonly VDS.Areas.MachineScreen.MachineTable _machineTable;
		private readonly IOverlayFactory _overlayFactory;
		private readonly IUpdatePopupControllerUIFactory _updatePopupControllerUIFactory;
		private readonly IApplicationMarketplace _applicationMarketplace;
		private readonly BRITEVEX.Arena.Login.ILoginControllerUI _loginControllerUI;
		private readonly IBrowser _browser;
		private readonly AuthAliveController _authAliveController;
		private List<GameModel> _gInfo;
		private ScrollArea _scroll;
		private Dictionary<int, SceneObject> _dict;
		private SceneObject _scrollArea;
		private global::UI.Lobby.Banner _banner;
		private List<GameIconView> _gameIconViews;
		private LobbyBgScroll _bgScroll;
		/// <summary>
		/// One list per room holding the content X of each icon in that room, in display order.
		/// </summary>
		private List<float>[] _slotData;
		/// <summary>
		/// Room start X values, with one extra trailing entry holding the total content width; room
		/// i spans [_casinoData[i], _casinoData[i + 1]).
		/// </summary>
		private float[] _casinoData;
		/// <summary>
		/// Per room, the content X at which the background scroller starts following the content:
		/// the room's end minus the width of its background.
		/// </summary>
		private float[] _backgroundData;
		private ProgressBar[] _bgs;
		/// <summary>
		/// X at which each room background starts inside the background scroller, plus a trailing
		/// total width.
		/// </summary>
		private float[] _bgsOffsets;
		private Vector2D _prevScroll;
		private SceneObject _bgContainer;
		private int _initialOffset;
		private Side _direction;
		private IGrouping<int, GameModel>[] _casinos;
		private SeparatorObject[] _separators;
		/// <summary>
		/// Separator touch width plus 200, taken from the last separator built; it spaces the first
		/// icon of the next room and sets the room-switch threshold.
		/// </summary>
		private int _separatorOffset;
		/// <summary>
		/// Parallax start X per room: room start minus the previous room background's width, so the
		/// fade begins before the room is reached.
		/// </summary>
		private float[] _backgroundParallaxDataPrev;
		/// <summary>
		/// Parallax end X, indexed by room + 1: the next room's start plus this room's background
		/// width.
		/// </summary>
		private float[] _backgroundParallaxDataNext;
		private ManualFramePulseWithDefaultFrameTime _manualFramePulseWithDefaultFrameTime;
		/// <summary>
		/// Cabinet buttons keyed by game id; they are reused across rebuilds and disposed only in
		/// OnDispose.
		/// </summary>
		private readonly Dictionary<int, Button> _gameIconBtnCache = new Dictionary<int, Button>();
		/// <summary>
		/// Click handler attached to each cached button, kept so OnDispose can unsubscribe exactly
		/// that delegate.
		/// </summary>
		private readonly Dictionary<Button, Action> _gameIconBtnCacheActions = new Dictionary<Button, Action>();

		private CollectCouponMessageCommand _collectCouponMessageCommand;

		public global::UI.Lobby.Lobby Lobby { get; set; }
		public SceneObject BannerContainer { get; set; }

		public Action<int> SelectAction { get; set; }
		public Action<int, UIControl> RemoveAction { get; set; }
		public Action<int> DownloadedAction { get; set; }
		public event Action<int> OnRoomChanged = i => { };

		public Task<bool> LoadTask
		{
			get { return _loadCompleteSource.Task; }
		}

		public BRITEVEX.Arena.Load.ILoadJob LoadJob { get; set; }

		public LobbyScrollController(UIFactory uiFactory,
			GameSession gameSession,
			CommandFactory commandFactory,
			Game game,
			BannerFactory bannerFactory,
			ControllerFactory controllerFactory,
			IRemoteResourceManager<int, RemoteResource> remoteResourceManager,
			IResourceManager resourceManager,
			RoomFeaturePathHelper roomFeaturePathHelper,
			RemoteResourceTypeResolver remoteResourceTypeResolver,
			IEventStreaming eventStreaming,
			RoomSettingsRepository roomSettingsRepository,
			VDS.Areas.MachineScreen.MachineTable machineTable,
			IOverlayFactory overlayFactory,
			IUpdatePopupControllerUIFactory updatePopupControllerUIFactory,
			IApplicationMarketplace applicationMarketplace,
			BRITEVEX.Arena.Login.ILoginControllerUI loginControllerUI,
			IBrowser browser,
			AuthAliveController authAliveController)
		{
			_uiFactory = uiFactory;
			_gameSession = gameSession;
			_commandFactory = commandFactory;
			_game = game;
			_bannerFactory = bannerFactory;
			_controllerFactory = controllerFactory;
			_remoteResourceManager = remoteResourceManager;
			_resourceManager = resourceManager;
			_roomFeaturePathHelper = roomFeaturePathHelper;
			_remoteResourceTypeResolver = remoteResourceTypeResolver;
			_eventStreaming = eventStreaming;
			_roomSettingsRepository = roomSettingsRepository;
			_machineTable = machineTable;
			_overlayFactory = overlayFactory;
			_updatePopupControllerUIFactory = updatePopupControllerUIFactory;
			_applicationMarketplace = applicationMarketplace;
			_loginControllerUI = loginControllerUI;
			_browser = browser;
			_authAliveController = authAliveController;

			// Resolved once so that repeated MailGift banner clicks reuse the same command.
			_collectCouponMessageCommand = _commandFactory.Get<CollectCouponMessageCommand>();
		}

		protected override void OnInitialize()
		{
			_scrollArea = Lobby.FindById<SceneObject>("ScrollArea");
			_gInfo = new List<GameModel>();
			_bgContainer = Lobby.FindById<SceneObject>("BgContainer");
		}

		/// <summary>
		/// Places the cabinet button inside a freshly created icon's BtnContainer and sizes the
		/// icon to that container. Cancelling disables the button, reports the id through
		/// RemoveAction, waits 500 ms on the icon's frame pulse and re-enables it; any exception
		/// from the wait, such as a stop cancellation, is swallowed so the button is always
		/// re-enabled.
		/// </summary>
		private SceneObject WrapWithIcon(SceneObject button, int id)
		{
			var icon = (SelectMachineIcon)_uiFactory.CreateAndInitialize<SelectMachineIcon>();

			var btnContainer = icon.FindById<SceneObject>("BtnContainer");

			btnContainer.AddChild(button);

			icon.Size = btnContainer.Size;
			icon.CancelCommand = async () =>
			{
				button.IsTouchable = false;
				RemoveAction(id, icon);
				try
				{
					await GameTimer.Wait(500, icon.FramePulse, StopToken);
				}
				catch
				{
				}
				button.IsTouchable = true;
			};

			icon.DownloadedAction = () =>
			{
				DownloadedAction(id);
			};

			return icon;
		}

		protected override async void OnStart()
		{
			// The lobby is built only when the game sync succeeds; otherwise a ReturnToLogin event
			// is bubbled instead.
			var syncGamesOp = await _commandFactory.Get<SyncGamesInfoCommand>().Execute(ViewContext, StopToken);

			if (syncGamesOp)
			{
				_banner = _bannerFactory.Create();
				_banner.GameClicked = id => SelectAction(id);
				_banner.CancelAction = (id, icon) => RemoveAction(id, icon);
				_banner.BannerClicked = OnBannerClicked;
				BannerContainer.AddChild(_banner);


				await InitializeLobby(_gameSession.Games.All);
			}
			else
			{
				DispatchBubblingEvent(new Areas.Social.SocialEvents.ReturnToLogin());
			}

			// Sent on both paths, as is the LoadTask completion below.
			_eventStreaming.SendEvent(new LobbyLoadedEvent());

			_loadCompleteSource.SetResult(true);
		}

		public void HandleBannerMessage(UserMessage data)
		{
			OnBannerClicked(data);
		}

		/// <summary>
		/// Maps the message action to a bubbled navigation event or a local action; actions with no
		/// case are ignored. For OpenMachine and OpenRoom, act_data must parse as an int, otherwise
		/// nothing happens.
		/// </summary>
		private async void OnBannerClicked(UserMessage data)
		{
			switch (data.message_act_id)
			{
				case UserMessage.MessageAction.PaymentPage:
					DispatchBubblingEvent(new OpenPaymentPageEvent(TransactionSourceType.BannerMessage));
					break;

				case UserMessage.MessageAction.CollectRegularGiftsPage:
					DispatchBubblingEvent(new OpenGiftsPageEvent(GiftPageType.Regular));
					break;

				case UserMessage.MessageAction.CollectSocialGiftsPage:
					DispatchBubblingEvent(new OpenGiftsPageEvent(GiftPageType.Social));
					break;

				case UserMessage.MessageAction.PiggyPage:
					DispatchBubblingEvent(new OpenPiggyEvent());
					break;
				case UserMessage.MessageAction.FriendPage:
					DispatchBubblingEvent(new OpenInviteEvent());
					break;
				case UserMessage.MessageAction.BridePage:
					DispatchBubblingEvent(new OpenTrsWidgetEvent(""));
					break;
				case UserMessage.MessageAction.BenefitsPage:
					DispatchBubblingEvent(new OpenTrsWidgetEvent("benefits"));
					break;
				case UserMessage.MessageAction.Kickstarter:
					DispatchBubblingEvent(new OpenTrsWidgetEvent("faq_kickstarter_bonus"));
				    break;
				case UserMessage.MessageAction.InApp:
					DispatchBubblingEvent(new OpenInAppEvent(data.act_data));
					break;
				case UserMessage.MessageAction.ActiveOfferPage:
					DispatchBubblingEvent(new OpenActiveOfferEvent());
					break;
				case UserMessage.MessageAction.OpenMachine:
					int machineId;
					if (int.TryParse(data.act_data, out machineId))
					{
						NavigateToMachineByGameId(machineId, true);
					}
					break;
				case UserMessage.MessageAction.OpenRoom:
					int roomId;
					if (int.TryParse(data.act_data, out roomId))
					{
						NavigateToMachineByRoomId(roomId, true);
					}
					break;
				case UserMessage.MessageAction.Popup:
					await _authAliveController.CreateAndAddController<OpenMachineMessageController, int>(
							_controllerFactory, _overlayFactory,
						controller => controller.Message = data);
					break;
				case UserMessage.MessageAction.OpenUrl:
					_browser.BrowseUri(data.act_data);
					break;
				case UserMessage.MessageAction.MailGift:
					await _collectCouponMessageCommand.Execute(data, this, StopToken);
					break;
				case UserMessage.MessageAction.PostRoyalClubBuyNextTierPopup:
					DispatchBubblingEvent(new ShowBuyNextTierPopupEvent());
					break;
			}
		}

		/// <summary>
		/// Rebuilds the whole layout. Runs on the game context because it creates scene objects,
		/// and clears any previous scrollers first. Content gets up to three layers in add order:
		/// separators (only when casino rooms are enabled), extracted cabinet buttons, then icons.
		/// </summary>
		public async Task InitializeLobby(IEnumerable<GameModel> gameInfos)
		{
			await SwitchContext.To(_game);

			ClearScrolls();

			_bgScroll = CreateBgScroll();

			_scroll = CreateMachinesScroll();

			var firstRoom = new SceneObject(_game);
			var buttons = new SceneObject(_game);
			var icons = new SceneObject(_game);


			if (_gameSession.IsCasinoRoomsEnable())
				_scroll.AddContent(firstRoom);
			_scroll.AddContent(buttons);
			_scroll.AddContent(icons);

			// Must run before GetGameInfos is filtered, because HasMachine and
			// GenerateSlotMachines read _dict.
			_dict = GenerateMachinesDictionarys();

			var gameInfosEnum = GetGameInfos(gameInfos).ToList();

			_gameIconViews = new List<GameIconView>();
			// Only games with a built icon are kept, grouped by room and ordered by room id, so a
			// room index here is a position in this array rather than a room id.
			_casinos = gameInfosEnum.Where(HasMachine)
				.GroupBy(item => item.Room)
				.OrderBy(item => item.Key)
				.ToArray();

			var count = _casinos.Length;

			_slotData = new List<float>[count];
			_casinoData = new float[count + 1];
			_backgroundData = new float[count + 1];
			_backgroundParallaxDataPrev = new float[count + 1];
			_backgroundParallaxDataNext = new float[count + 1];
			_separators = new SeparatorObject[count];

			var halfScreen = _scrollArea.Size.Width / 2;
			int left = 0;

			// Layout pass, e.g. with a 1000 wide viewport and 200 wide icons: the first icon is
			// centred at 400 (also _initialOffset) and two icons end at 800. Adding 100 puts the
			// separator at 900; with an 80 wide separator, left becomes 1040 and _separatorOffset
			// 280. Room 1 then starts at _casinoData[1] = 1040, and its first icon sits at 1040 +
			// 140 - 100 = 1080.
			for (int i = 0; i < count; i++)
			{
				var roomIcons = GenerateSlotMachines(_casinos[i]).ToList();

				_slotData[i] = new List<float>();

				_casinoData[i] = left;

				for (int j = 0; j < roomIcons.Count; j++)
				{
					var item = roomIcons[j];

					if (i == 0 && j == 0)
					{
						// Centres the very first icon in the viewport; GetMachinePosition
						// subtracts this offset so navigating centres any icon the same way.
						left = halfScreen - item.SceneObject.Size.Width / 2;

						_initialOffset = left;
					}
					else if (j == 0)
					{
						// Uses the _separatorOffset left by the previous room's separator.
						left += _separatorOffset / 2 - SeparatorOffset;
					}

					_slotData[i].Add(left);

					item.Model.Position = new Vector2D(left, 0);

					left += item.SceneObject.Size.Width;

					// The button is pulled out of the icon into the shared buttons layer at the
					// same position, so icons and buttons are drawn as separate layers.
					var button =
						item.SceneObject.FindById<SceneObject>("BtnContainer")
							.FindByType<Button>()
							.First()
							.ExtractedFromParent();

					button.TransformModel.Position = item.Model.Position;

					buttons.AddChild(button);

					icons.AddChild(item.SceneObject);
				}

				left += SeparatorOffset;

				//Separator
				var separatorObj = _uiFactory.CreateAndInitialize<global::UI.Lobby.Separator>();

				// Only the separator's button is kept; the rest of the created separator object is
				// disposed.
				var separatorBtn = separatorObj.FindByType<Button>()
					.First()
					.ExtractedFromParent();

				separatorObj.Dispose();

				separatorBtn.TransformModel.Position = new Vector2D(left, 0);

				var roomInfoObj = _uiFactory.CreateAndInitialize<global::UI.Lobby.RoomLogo>();

				// The separator receives the next room's logo (RoomLogo-1 after the last room) and
				// the current room's logo, plus its X offset.
				_separators[i] = new SeparatorObject(
					separatorBtn,
					roomInfoObj.FindById<SceneObject>($"RoomLogo{(i < _casinos.Length - 1 ? _casinos[i + 1]?.Key : -1)}"),
					roomInfoObj.FindById<SceneObject>($"RoomLogo{_casinos[i]?.Key}"),
					left);
				roomInfoObj.Dispose();
				if (_gameSession.IsCasinoRoomsEnable())
					firstRoom.AddChild(separatorBtn);
				else
					separatorBtn.Dispose();

				// Spacing is still advanced when the separator is not shown, so room positions do
				// not depend on the casino rooms setting.
				left += separatorBtn.TouchableArea.Size.Width/2 + SeparatorOffset;

				_separatorOffset = separatorBtn.TouchableArea.Size.Width + 200;

				_gameIconViews.AddRange(roomIcons);
			}

			_casinoData[count] = left;

			// The scroll range is the laid-out width minus one viewport, clamped to 0 when
			// everything fits.
			var width = left - _scrollArea.Size.Width;

			_scroll.ContentSize = new Rectangle(new Size(width > 0 ? width : 0, 0));

			// All background tables start as copies of the room boundaries and are shifted below
			// by each background's width.
			for (int i = 0; i < _casinoData.Length; i++)
			{
				_backgroundData[i] = _casinoData[i];
				_backgroundParallaxDataPrev[i] = _casinoData[i];
				_backgroundParallaxDataNext[i] = _casinoData[i];
			}

			_bgs = new ProgressBar[count];
			_bgsOffsets = new float[count + 1];

			// Backgrounds are placed end to end in the background scroller, independent of room
			// widths in the content.
			var bgLeft = 0;
			var parallaxIndent = 0;
			for (int i = 0; i < count; i++)
			{
				ProgressBar bg = null;

				// A room's custom background is tried first, falling back to the default
				// background resource for that room.
				var customBackground = _roomSettingsRepository.HasCustomBg(_casinos[i].Key);
				if (customBackground != null)
				{
					bg = _roomFeaturePathHelper.GetCustomBackgroud(_casinos[i].Key, customBackground) as ProgressBar;
				}

				if (bg == null)
				{
					bg = _roomFeaturePathHelper.GetSceneObject(ResourceType.Background, _casinos[i].Key) as ProgressBar;
				}

				bg.TransformModel.Position = new Vector2D(bgLeft, 0);

				var roomBg = bg.FindById<SceneObject>("RoomParallax");
				// Rooms where every game is locked or coming soon get their parallax layer tinted
				// to 30% grey.
				if (_casinos[i].All(game => game.IsLocked || game.IsComingSoon))
				{
					var dark = 0.3f;
					roomBg.TransformModel.Color = new Color(new ColorF(dark, dark, dark, 1));
				}
				var currWidth = roomBg.Size.Width;

				_bgsOffsets[i] = bgLeft;

				bgLeft += currWidth;

				_backgroundData[i + 1] -= currWidth;
				// parallaxIndent still holds the previous background's width here, or 0 for the
				// first room.
				_backgroundParallaxDataPrev[i] -= parallaxIndent;
				_backgroundParallaxDataNext[i + 1] += currWidth;
				parallaxIndent = currWidth;

				_bgs[i] = bg;

				_bgScroll.AddContent(bg);
			}

			_bgsOffsets[count] = bgLeft;

			var bgWidth = bgLeft - _scrollArea.Size.Width;

			_bgScroll.ContentSize = new Size(bgWidth > 0 ? bgWidth : 0, 0);
			_bgScroll.Validate();

			// Handlers are attached last so no scroll event runs against half-built tables;
			// ClearScrolls detaches them.
			_scroll.Scroll += ScrollOnScroll;
			_scroll.ScrollBehaviour.ScrollFinished += ScrollOnScrollFinished;
		}

		/// <summary>
		/// Without animation the offset is set first, so the following ScrollTo starts at the
		/// target.
		/// </summary>
		public void NavigateToMachine(int roomIndex, int machineIndex, bool withAnimation = false)
		{
			var position = new Vector2D(GetMachinePosition(roomIndex, machineIndex), 0);
			if (!withAnimation)
			{
				_scroll.ContentOffset = position;
			}
			_scroll.ScrollTo(position);
		}

		/// <summary>
		/// An unknown id shows the update-available popup and an id the machine table does not
		/// support shows the force-update popup; both return without scrolling. Otherwise the id
		/// must belong to a displayed room, because First throws when no group contains it.
		/// </summary>
		public async void NavigateToMachineByGameId(int machineId, bool withAnimation = false)
		{
			GameModel game = _gameSession.Games.GetById(machineId);

			if (game == null)
			{
				var op = await this.CreateAndShowPopup(_overlayFactory, () => _loginControllerUI.CreateUpdateAvailablePopup());
				OpenUpdatePage(op);
				return;
			}

			if (_machineTable.IsSupported(game.GameId) == false)
			{
				var op = await this.CreateAndShowPopup(_overlayFactory, () => _updatePopupControllerUIFactory.CreateForceAppUpdatePopup(game));
				OpenUpdatePage(op);
				return;
			}

			var roomIndex = Array.IndexOf(_casinos, _casinos.First(item => item.Select(gm => gm.GameId).Contains(machineId)));
			// The machine index is the number of games before it in the room group, matching its
			// slot in _slotData.
			var machineIndex = _casinos[roomIndex].TakeWhile(item => item.GameId != machineId).Count();

			NavigateToMachine(roomIndex, machineIndex, withAnimation);
		}

		/// <summary>
		/// The marketplace update page opens only when the popup completed with a true result.
		/// </summary>
		private void OpenUpdatePage(OperationResult<bool> res)
		{
			if (res.IsCompleted && res.Result)
			{
				_applicationMarketplace.OpenUpdatePage();
			}
		}

		public void NavigateToMachineByRoomId(int roomId, bool withAnimation = false)
		{
			NavigateToMachine(GetRoomIndex(roomId), 0, withAnimation);
		}

		/// <summary>
		/// Converts a room id to its position in _casinos; First throws if the room has no
		/// displayed games.
		/// </summary>
		public int GetRoomIndex(int roomId)
		{
			var roomIndex = Array.IndexOf(_casinos, _casinos.First(item => item.Key == roomId));
			return roomIndex;
		}

		public float GetMachinePosition(int machineId)
		{
			var roomIndex = Array.IndexOf(_casinos, _casinos.First(item => item.Select(gm => gm.GameId).Contains(machineId)));
			var machineIndex = _casinos[roomIndex].TakeWhile(item => item.GameId != machineId).Count();
			return GetMachinePosition(roomIndex, machineIndex);
		}

		/// <summary>
		/// Content offset that centres the icon, e.g. an icon at 1080 with _initialOffset 400 gives
		/// 680.
		/// </summary>
		public float GetMachinePosition(int roomIndex, int machineIndex)
		{
			return -_initialOffset + _slotData[roomIndex][machineIndex];
		}

		/// <summary>
		/// Builds one icon per game id listed by the resource type resolver across all rooms;
		/// Dictionary.Add throws if the same game id appears in two rooms.
		/// </summary>
		private Dictionary<int, SceneObject> GenerateMachinesDictionarys()
		{
			var slotMachinesDictionary = new Dictionary<int, SceneObject>();
			foreach (var casino in _remoteResourceTypeResolver.Dict)
			{
				foreach (var item in casino.Value)
				{
					var button = GetButtonObject(casino.Key, item);

					var icon = WrapWithIcon(button, item);

					slotMachinesDictionary.Add(item, icon);
				}
			}

			return slotMachinesDictionary;
		}

		/// <summary>
		/// A cached button is detached from its previous parent and reused, keeping its existing
		/// click handler. A new button gets its position reset, a single SelectAction handler and a
		/// default Id when it has none, and is cached only when the resource resolves to a Button.
		/// </summary>
		private Button GetButtonObject(int roomId, int gameId)
		{
			Button button;

			if (_gameIconBtnCache.ContainsKey(gameId))
			{
				button = _gameIconBtnCache[gameId].ExtractedFromParent();
			}
			else
			{
				button = _roomFeaturePathHelper.GetSceneObject(ResourceType.Cabinet, roomId, gameId) as Button;

				Action action = () => SelectAction(gameId);

				if (button != null)
				{
					button.TransformModel.Position = default(Vector2D);

					button.Clicked += action;

					button.Id = button.Id ?? $"ButtonGame{gameId}";
				}

				if (button != null)
				{
					_gameIconBtnCache[gameId] = button;
					_gameIconBtnCacheActions[button] = action;
				}
			}

			return button;
		}

		/// <summary>
		/// Tears down the current layout. Cached buttons are only detached so GetButtonObject can
		/// reuse them, while icon views and wrapping icons are disposed with their callbacks
		/// cleared.
		/// </summary>
		private void ClearScrolls()
		{
			_casinos = null;

			foreach (var gameIconBtn in _gameIconBtnCache)
			{
				gameIconBtn.Value.ExtractedFromParent();
			}

			if (_gameIconViews != null)
			{
				foreach (var view in _gameIconViews)
				{
					view.Dispose();
				}

				_gameIconViews.Clear();
			}

			if (_dict != null)
			{
				foreach (var kvp in _dict)
				{
					var obj = (SelectMachineIcon) kvp.Value.ExtractedFromParent();

					obj.CancelCommand = null;
					obj.DownloadedAction = null;

					if (kvp.Value.IsDisposed == false)
						kvp.Value.Dispose();
				}

				_dict.Clear();
			}

			if (_scroll != null)
			{
				// Handlers are removed before the scroller leaves the tree so no further events
				// reach this controller.
				_scroll.Scroll -= ScrollOnScroll;
				_scroll.ScrollBehaviour.ScrollFinished -= ScrollOnScrollFinished;

				_scrollArea.RemoveChild(_scroll);
				_scroll = null;
			}

			if (_bgScroll != null)
			{
				_bgContainer.RemoveChild(_bgScroll);
				_bgScroll = null;
			}
		}

		/// <summary>
		/// Each call creates a new frame pulse for the bounce behaviour and stores it for disposal;
		/// the scroller shares the placeholder's touch area.
		/// </summary>
		private ScrollArea CreateMachinesScroll()
		{
			_manualFramePulseWithDefaultFrameTime = new ManualFramePulseWithDefaultFrameTime(_game.FramePulse);

			var scroll = new ScrollArea(_game, Size.Empty)
			{
				TouchableArea = _scrollArea.TouchableArea,
				ScrollBehaviour = new BounceableScrollBehavior(_manualFramePulseWithDefaultFrameTime),
				WheelSensitivity = 2
			};

			scroll.Initialize();

			_scrollArea.AddChild(scroll);

			return scroll;
		}

		private LobbyBgScroll CreateBgScroll()
		{
			var bgScroll = new LobbyBgScroll(_game);
			bgScroll.Initialize();
			_bgContainer.AddChild(bgScroll);

			return bgScroll;
		}

		private void ScrollOnScrollFinished()
		{
		}

		/// <summary>
		/// Runs on the game context. A rising content offset records Side.Left and a falling one
		/// Side.Right; an equal offset keeps the previous direction.
		/// </summary>
		private async void ScrollOnScroll(Vector2D vector2D)
		{
			await SwitchContext.To(_game);
			var currentCasinoIndex = GetCasinoRoomSelectorIndex();
			if (!_isScrollManually && currentCasinoIndex != _currentRoomIndex)
			{
				_currentRoomIndex = currentCasinoIndex;
				OnRoomChanged(_currentRoomIndex);
			}

			var currentContentOffset = _scroll.ContentOffset;

			if (currentContentOffset.X > _prevScroll.X)
			{
				_direction = Side.Left;
			}
			else if (currentContentOffset.X < _prevScroll.X)
			{
				_direction = Side.Right;
			}

			_prevScroll = currentContentOffset;

			var index = GetCasinoScrollIndex();

			var left = _casinoData[index];

			var bgLeft = _backgroundData[index + 1];

			var right = _casinoData[index + 1];

			var scrollX = _scroll.ContentOffset.X;

			// In the last background-width stretch of the room the background moves 1:1 with the
			// content, reaching the next background as the room ends; before that it stays at the
			// room's own background start.
			if (scrollX >= bgLeft && scrollX < right)
			{
				var pos = _bgsOffsets[index] + scrollX - bgLeft;

				_bgScroll.ScrollTo(new Vector2D(pos, 0));
			}
			else
			{
				_bgScroll.ScrollTo(new Vector2D(_bgsOffsets[index], 0));
			}

			_bgScroll.SetVisibility(index);

			// Backgrounds of earlier rooms are set to full progress and later ones to zero; the
			// current and next rooms are then recomputed.
			ResetCasinos(index);

			var bgStep = _backgroundParallaxDataPrev[index];
			var bgStepNext = _backgroundParallaxDataNext[index + 1];
			// With boundaries 0 and 1040 and background widths 1000 and 900, room 0 progresses
			// from X 0 to 2040 and room 1 from 40 to 2900, so adjacent backgrounds overlap in
			// progress.
			var progress = Evtero.Utils.MathHelper.Clamp((scrollX - bgStep)/(bgStepNext - bgStep), 0, 1);
			_bgs[index].Numeric.Value = progress;

			if (index < _bgs.Length - 1)
			{
				var bgStepPrevNext = _backgroundParallaxDataPrev[index + 1];
				var bgStepNextNext = _backgroundParallaxDataNext[index + 2];
				var progressNext = Evtero.Utils.MathHelper.Clamp((scrollX - bgStepPrevNext)/(bgStepNextNext - bgStepPrevNext), 0, 1);
				_bgs[index + 1].Numeric.Value = progressNext;
			}

			var separator = GetCurrentSeparator(scrollX);

			// Plays the Left animation once the separator has crossed the viewport centre,
			// otherwise Right.
			separator?.SetSeparatorAnimation(separator.Offset < scrollX + _scrollArea.Size.Width / 2 ? Side.Left : Side.Right);
		}

		private void ResetCasinos(int index)
		{
			for (int i = 0; i < index; i++)
			{
				_bgs[i].Numeric.Value = 1;
			}

			for (int i = index + 1; i < _bgs.Length; i++)
			{
				_bgs[i].Numeric.Value = 0;
			}
		}

		/// <summary>
		/// Returns the rightmost separator that has entered the viewport from its right edge, or
		/// null if none has.
		/// </summary>
		private SeparatorObject GetCurrentSeparator(float scrollPosition)
		{
			return _separators.LastOrDefault(item => item.Offset < scrollPosition + _scrollArea.Size.Width);
		}

		/// <summary>
		/// Returns the first room whose end lies beyond the offset; offsets past every end fall
		/// back to the last room.
		/// </summary>
		public int GetCasinoScrollIndex()
		{
			float position = _scroll.ContentOffset.X;
			for (int index = 0; index < _casinoData.Length - 1; index++)
			{
				if (position < _casinoData[index + 1])
				{
					return index;
				}
			}
			return _casinoData.Length - 2;
		}

		/// <summary>
		/// For rooms after the first, the start is pulled back by the separator spacing so the
		/// preceding separator is included.
		/// </summary>
		public float GetCasinoBegin(int roomId)
		{
			return _casinoData[roomId] - (roomId == 0 ? 0 : _separatorOffset);
		}

		public float GetCasinoEnd(int roomId)
		{
			// Offset at which the room's right end meets the viewport's right edge.
			return _casinoData[roomId + 1] - _scrollArea.Size.Width;
		}

		/// <summary>
		/// Switches rooms when the middle of the separator gap reaches the viewport centre, e.g.
		/// end 1040, gap 280 and viewport 1000 give a threshold of 400.
		/// </summary>
		public int GetCasinoRoomSelectorIndex()
		{
			float position = _scroll.ContentOffset.X;
			for (int index = 0; index < _casinoData.Length - 1; index++)
			{
				float step = _casinoData[index + 1] - _separatorOffset / 2f - _scrollArea.Size.Width / 2f;
				if (position < step)
				{
					return index;
				}
			}
			return _casinoData.Length - 2;
		}

		/// <summary>
		/// Number of games before the first featured original in the room, or the room's game count
		/// when there is none.
		/// </summary>
		public int GetOpenToAllGameIndex(int roomId)
		{
			int roomIndex = GetRoomIndex(roomId);
			return _casinos[roomIndex].TakeWhile(item => !item.IsFeaturedOriginal).Count();
		}

		/// <summary>
		/// Number of games before the first new game in the room, or the room's game count when
		/// there is none.
		/// </summary>
		public int GetNewGameIndex(int roomId)
		{
			int roomIndex = GetRoomIndex(roomId);
			return _casinos[roomIndex].TakeWhile(item => !item.IsNew).Count();
		}

		private bool HasMachine(GameModel item)
		{
			return _dict.ContainsKey(item.GameId);
		}

		/// <summary>
		/// Sorts by room, then position, and appends a coming-soon stub to the highest room; the
		/// stub is displayed only if its game id has an icon in _dict. Max throws on an empty
		/// sequence.
		/// </summary>
		private static IEnumerable<GameModel> GetGameInfos(IEnumerable<GameModel> gameInfos)
		{
			var result =
				gameInfos.OrderBy(item => item.Room)
					.ThenBy(item => item.Position)
					.ToList();

			var maxRoom = result.Max(item => item.Room);
			var stub = GameModel.CreateStub();
			stub.IsComingSoon = true;
			stub.Room = maxRoom;
			result.Add(stub);
			return result;
		}

		/// <summary>
		/// Lazy iterator, forced by ToList in InitializeLobby; each yielded game is also appended
		/// to _gInfo, and ids without an icon are logged and skipped.
		/// </summary>
		private IEnumerable<GameIconView> GenerateSlotMachines(IEnumerable<GameModel> gameInfos)
		{
			foreach (var gameInfo in gameInfos)
			{
				var id = gameInfo.GameId;
				if (_dict.ContainsKey(id))
				{
					var last = GenerateMachineContainer(_dict[id], gameInfo);
					_gInfo.Add(gameInfo);

					yield return last;
				}
				else
				{
					Log.Info("Can't find slot machine with Id = {0}", gameInfo.GameId);
				}
			}
		}

		private GameIconView GenerateMachineContainer(SceneObject icon, GameModel info)
		{
			return new GameIconView(icon as SelectMachineIcon, info, _remoteResourceManager);
		}

		/// <summary>
		/// Banner callbacks are cleared before the factory destroys the banner.
		/// </summary>
		protected override void OnStop()
		{
			if (_banner != null)
			{
				_banner.GameClicked = null;
				_banner.CancelAction = null;
				_banner.BannerClicked = null;
			}
			_bannerFactory.Destroy();
		}

		/// <summary>
		/// ClearScrolls detaches the cached buttons before they are unsubscribed and disposed here.
		/// </summary>
		protected override void OnDispose()
		{
			_manualFramePulseWithDefaultFrameTime?.Dispose();
			ClearScrolls();

			_scrollArea = null;
			_bgContainer = null;

			foreach (var gameIconBtnCache in _gameIconBtnCache)
			{
				if (_gameIconBtnCacheActions.ContainsKey(gameIconBtnCache.Value))
				{
					var action = _gameIconBtnCacheActions[gameIconBtnCache.Value];
					gameIconBtnCache.Value.Clicked -= action;
				}

				gameIconBtnCache.Value.Dispose();
			}

			_gameIconBtnCache.Clear();
			_gameIconBtnCacheActions.Clear();

			_gInfo.Clear();

			Lobby = null;
			_bgs = null;
			_separators = null;
		}

		public Vector2D GetCurrentPosition()
		{
			return _scroll.ContentOffset;
		}

		/// <summary>
		/// Reuses NavigateToMachine's ordering; the manual flag is cleared again before returning.
		/// </summary>
		public void SetCurrentPosition(Vector2D currentPosition, bool withAnimation = false)
		{
			_isScrollManually = true;
			if (!withAnimation)
			{
				_scroll.ContentOffset = currentPosition;
			}
			_scroll.ScrollTo(currentPosition);
			_isScrollManually = false;
		}
	}
}
