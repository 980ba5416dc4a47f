/*
 * Runs one slot game inside the lobby, from loading to leaving, and reports how it ended through
 * the GameResult task. OnInitialize builds a root scene with four layered canvases, adds this
 * game's types to the shared Autofac registry and builds a preloader controller. OnStart attaches
 * the top panel, bottom panel and room selector, starts the preloader and awaits it; Redirect and
 * Process then replace the preloader with a SlotController and await the slot's own result. Child
 * events reach HandleEvent, which either completes GameResult with one of the nested result types
 * or opens popups, the pay table and panels. GameId, TopPanel, BottomPanel and RoomSelector must
 * be set before initialization and start, and OnStop and OnDispose undo what OnStart and Process
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using SOLMETOR.Areas.Machine.Components;
using System.Threading.Tasks;
using SOLMETOR.Areas.LobbyScreen;
using SOLMETOR.Arena;
using SOLMETOR.Areas.LobbyScreen.Gifts;
using SOLMETOR.Controllers.Events;
using SOLMETOR.Controllers.Preloader;
using SOLMETOR.Controllers.Slot;
using SOLMETOR.Areas.MachineScreen;
using SOLMETOR.Areas.MachineScreen.Balance;
using SOLMETOR.Controllers.LevelUp;
using SOLMETOR.Areas.MachineScreen.Events;
using SOLMETOR.Areas.MachineScreen.LevelUp;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Areas.RateUs;
using SOLMETOR.Areas.Share;
using static SOLMETOR.Areas.Social.SocialEvents;
using SOLMETOR.LobbyScreen;
using SOLMETOR.LobbyScreen.Gifts;
using Communicator.Core;
using Core;
using Core.Controllers.Infra;
using Core.Controllers.Infra.Events;
using Evtero;
using System.Diagnostics;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Fsm;
using Evtero.Utils;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Env;
using SF.Common.Logging;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.SocialNetwork;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Tournamania.Controllers;
using BRITEVEX.Machines.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Friends;
using BRITEVEX.Shared.Gifts.Controller;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Panels;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.RateUs;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.Server;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Tournamania;
using UI.Common;
using XLog;
using VDS.Shared;
using VDS.Areas.MachineScreen;
using VDS.Areas.MachineScreen.Balance;

namespace SOLMETOR.Controllers.Game
{
  /// <summary>
  /// Hosts one game session as a child controller; Cancel sends the player back with the
  /// BackToLobbyTrigger destination, and Accept does nothing.
  /// </summary>
  public class GameController : ControllerBase, ICancallable, IAcceptable
  {
    /// <summary>
    /// Result for leaving the game; Complete dispatches GameCompleteEvent only for this result
    /// type, and BackToArena always passes ArenaRoom.Default as the room.
    /// </summary>
    public class BackToArenaResult : ResultBase
    {
      public readonly ArenaDestination Destination;
      public readonly BRITEVEX.Arena.Arena.Arena.ArenaRoom Room;

      public BackToArenaResult(GameController controller, ArenaDestination destination, BRITEVEX.Arena.Arena.Arena.ArenaRoom room) : base(controller)
      {
        this.Destination = destination;
        this.Room = room;
      }
    }

    /// <summary>
    /// Result for a SwitchGameEvent; ContestId stays -1 when the caller gives no contest.
    /// </summary>
    public class SwitchToGameResult : ResultBase
    {
      public readonly GameModel GameId;
      public readonly long ContestId;

      public SwitchToGameResult(GameController controller, GameModel gameId, long contestId = -1L) : base(controller)
      {
        this.GameId = gameId;
        this.ContestId = contestId;
      }
    }

    /// <summary>
    /// Result for a fast switch requested by the slot, carrying the event from
    /// SlotController.FastSwitchToGameResult unchanged.
    /// </summary>
    public class FastSwitchToGameResult : ResultBase
    {
      public FastSwitchGameEvent FastSwitchGameEvent { get; private set; }

      public FastSwitchToGameResult(GameController controller, FastSwitchGameEvent fastSwitchGameEvent) : base(controller)
      {
        this.FastSwitchGameEvent = fastSwitchGameEvent;
      }
    }

    /// <summary>
    /// Result asking the parent to scroll the lobby to the room of Game, built from a
    /// ScrollToRoomEvent.
    /// </summary>
    public class ScrollToRoomResult : ResultBase
    {
      public GameModel Game { get; set; }

      public ScrollToRoomResult(GameController controller, GameModel game) : base(controller)
      {
        this.Game = game;
      }
    }

    /// <summary>
    /// Result asking the parent to scroll the lobby to Game, built from a ScrollToGameEvent or from
    /// a banner action.
    /// </summary>
    public class ScrollToGameResult : ResultBase
    {
      public GameModel Game { get; set; }

      public ScrollToGameResult(GameController controller, GameModel game) : base(controller)
      {
        this.Game = game;
      }
    }

    /// <summary>
    /// Result set after the slot reports a logout, once LogoutFromSlotGame has been bubbled up.
    /// </summary>
    public class LogoutGameResult : ResultBase
    {
      public LogoutGameResult(GameController controller) : base(controller)
      {
      }
    }

    /// <summary>
    /// Common base so GameResult can carry any of the results above; the protected constructor
    /// allows only nested subclasses to create one.
    /// </summary>
    public abstract class ResultBase : ControllerResultBase
    {
      protected ResultBase(GameController controller) : base(controller)
      {
      }
    }

    private static readonly Logger Log = LogManager.Default.GetLogger("GameController");
    private readonly MachineResourceFactoryCache _machineResourceFactoryCache;
    private readonly CommandFactory _commandFactory;
    private readonly IComponentContext _componentContext;
    private readonly Evtero.Game _game;
    private readonly MachineTable _machineTable;
    private readonly IOverlayFactory _loadingOverlayFactory;
    private readonly InvisibleOverlayFactory _invisibleOverlayFactory;
    private readonly ControllerFactory _controllerContext;
    private readonly ITournamaniaService _tournamaniaService;
    private readonly IMachinesExecutionUIFactory _machinesExecutionUIFactory;
    private readonly UIFactory _uiFactory;
    private readonly MachinesViewContext.Factory _viewContextFactory;
    private readonly NavigationStack _navigationStack;
    private readonly SlotPreloaderStrategy.Factory _slotPreloaderStrategy;
    private readonly ScreenSettings _screenSettings;
    private readonly RenvatraAnalytics _analytics;
    private readonly Navigator _navigator;
    private readonly AuthAliveController _authAliveController;
    private readonly GameSession _gameSession;
    private readonly IRateUsService _rateUsService;
    private readonly ILikeUsService _likeUsService;
    private readonly BackToLobbyCommand _goToLobbyCommand;
    private readonly ShareSettings _shareSettings;
    private readonly ISocialNetwork _socialNetwork;
    private readonly ITournamaniaPanelView _tournamaniaPanelView;
    private readonly AppEventAggregator _appEventAggregator;
    private readonly ExecutionStrategies _executionStrategies;
    private readonly RemoteResources.IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
    private readonly IBrowser _browser;

    /// <summary>
    /// Completed at most once through TrySetResult in Complete, so the first result wins and later
    /// calls leave it unchanged.
    /// </summary>
    private readonly TaskCompletionSource<ResultBase> _gameResult = new TaskCompletionSource<ResultBase>();
    /// <summary>
    /// Loads the game before play; replaced by the slot controller in Process and set to null in
    /// OnDispose.
    /// </summary>
    private PreloaderController<SlotPreloaderResult> _slotPreloaderController;
    /// <summary>
    /// Stays null until Process has built the slot, so the pay-table code checks it or runs only
    /// after the slot exists.
    /// </summary>
    private SlotController _slotController;
    private BRITEVEX.Machines.Resources.IResourceManager _preloaderResourceManager;
    /// <summary>
    /// Root of this game's scene; it holds the four canvases and is added to Canvas on start and
    /// removed on stop.
    /// </summary>
    private SceneObject _rootView;
    private SceneObject _gameView;
    private SceneObject _topPanelView;
    private SceneObject _bottomPanelView;
    private IHierarchicContentManager _gameCommonContentManager;
    /// <summary>
    /// Loading overlay shown by BackToArena; it is created once, reused on later calls and disposed
    /// in OnDispose.
    /// </summary>
    private IDisposable _overlay;
    private BottomPanel _bottomPanel;
    private TopPanelController _topPanelController;
    /// <summary>
    /// True while the pay table is open; ShowSlotInfoInternal toggles on it and ClosePlayTable
    /// resets it.
    /// </summary>
    private bool _infoId;
    /// <summary>
    /// Pay-table scene loaded from the game's resources; ClosePlayTable removes and disposes it.
    /// </summary>
    private SceneObject _pt;
    private TouchHook _touchHook;
    private ShowNotificationCommand _notificationCommand;
    private RoomSelector _roomSelector;
    /// <summary>
    /// Swipe filter on the navigator root while the pay table is open; set back to null when
    /// removed so removal happens once.
    /// </summary>
    private RectangularSwipeFilter _swipeFilter;
    private bool _switchGamesIsAvailable;
    private CollectCouponMessageCommand _collectCouponMessageCommand;

    /// <summary>
    /// Both events start with empty handlers, so they can be raised without a null check.
    /// </summary>
    public event Action Started = (() => { });
    public event Action<GameController> OnBeforePreloaderComplete = a => { };

    /// <summary>
    /// Stores the injected services; the two commands are fetched once here and reused for every
    /// banner coupon and every error exit to the lobby.
    /// </summary>
    public GameController(MachineResourceFactoryCache machineResourceFactoryCache,
      CommandFactory commandFactory,
      IComponentContext componentContext,
      Evtero.Game game,
      MachineTable machineTable,
      IOverlayFactory loadingOverlayFactory,
      InvisibleOverlayFactory invisibleOverlayFactory,
      IGameContentProvider gameContentProvider,
      ControllerFactory controllerContext,
      SF.Common.Resources.IResourceManager resourceManager,
      ITournamaniaService tournamaniaService,
      IMachinesExecutionUIFactory machinesExecutionUIFactory,
      UIFactory uiFactory,
      MachinesViewContext.Factory viewContextFactory,
      NavigationStack navigationStack,
      SlotPreloaderStrategy.Factory slotPreloaderStrategy,
      ScreenSettings screenSettings,
      RenvatraAnalytics analytics,
      Navigator navigator,
      SocialNetworkUnauthorizedHandler unauthorizedHandler,
      AuthAliveController authAliveController,
      GameSession gameSession,
      IRateUsService rateUsService,
      ILikeUsService likeUsService,
      ShareSettings shareSettings,
      ISocialNetwork socialNetwork,
      ITournamaniaPanelView tournamaniaPanelView,
      AppEventAggregator appEventAggregator,
      ExecutionStrategies executionStrategies,
      RemoteResources.IRemoteResourceManager<int, RemoteResource> remoteResourceManager,
      IBrowser browser)
    {
      this._machineResourceFactoryCache = machineResourceFactoryCache;
      this._commandFactory = commandFactory;
      this._componentContext = componentContext;
      this._game = game;
      this._machineTable = machineTable;
      this._loadingOverlayFactory = loadingOverlayFactory;
      this._invisibleOverlayFactory = invisibleOverlayFactory;
      this._controllerContext = controllerContext;
      this._tournamaniaService = tournamaniaService;
      this._machinesExecutionUIFactory = machinesExecutionUIFactory;
      this._uiFactory = uiFactory;
      this._viewContextFactory = viewContextFactory;
      this._navigationStack = navigationStack;
      this._slotPreloaderStrategy = slotPreloaderStrategy;
      this._screenSettings = screenSettings;
      this._analytics = analytics;
      this._navigator = navigator;
      this._authAliveController = authAliveController;
      this._gameSession = gameSession;
      this._rateUsService = rateUsService;
      this._likeUsService = likeUsService;
      this._shareSettings = shareSettings;
      this._socialNetwork = socialNetwork;
      this._tournamaniaPanelView = tournamaniaPanelView;
      this._appEventAggregator = appEventAggregator;
      this._executionStrategies = executionStrategies;
      this._remoteResourceManager = remoteResourceManager;
      this._browser = browser;
      this._goToLobbyCommand = this._commandFactory.Get<BackToLobbyCommand>();
      this._collectCouponMessageCommand = this._commandFactory.Get<CollectCouponMessageCommand>();
    }

    /// <summary>
    /// Awaited by the owner of this controller; it finishes on the first call to Complete.
    /// </summary>
    public Task<ResultBase> GameResult => this._gameResult.Task;

    /// <summary>
    /// Must be set before OnInitialize, which uses it for the contest lookup, the root id, the
    /// resource lookup and the slot data.
    /// </summary>
    public int GameId { get; set; }

    /// <summary>
    /// Overwritten in OnInitialize with the tournament service's contest for GameId, so a value set
    /// earlier does not survive initialization.
    /// </summary>
    public long ContestId { get; set; }

    /// <summary>
    /// Write-only; must be set before OnStart, which adds it under the bottom-panel canvas, and
    /// before the pay table is closed.
    /// </summary>
    public BottomPanel BottomPanel
    {
      set { this._bottomPanel = value; }
    }

    /// <summary>
    /// Must be set before OnStart, which subscribes to its RoomSelected event; OnStop unsubscribes
    /// and OnDispose clears its Next and Prev commands.
    /// </summary>
    public RoomSelector RoomSelector { set { this._roomSelector = value; } }

    /// <summary>
    /// Shared panel: OnStart makes this controller its parent, and OnStop detaches it only if that
    /// is still the case.
    /// </summary>
    public TopPanelController TopPanel
    {
      set { this._topPanelController = value; }
      get { return this._topPanelController; }
    }

    public ResourceManager ResourceManager { get; set; }

    public SceneObject Bg { get; set; }

    /// <summary>
    /// Used by OnRoomSelected to map a room id to the game that would open next in that room.
    /// </summary>
    public ClassicVegasSlotsRootController.GamesManager GamesManager { get; set; }

    /// <summary>
    /// Passed to the right-side panel when the preloader finishes without a bonus.
    /// </summary>
    public bool SwitchGamesIsAvailable
    {
      get { return this._switchGamesIsAvailable; }
      set { this._switchGamesIsAvailable = value; }
    }

    /// <summary>
    /// Each value becomes the DrawOrder of its canvas: Game 0, BottomPanel 1, TopPanlel 2,
    /// ViewContext 3.
    /// </summary>
    private enum CanvasType
    {
      Game,
      BottomPanel,
      TopPanlel,
      ViewContext
    }

    /// <summary>
    /// Needs _rootView to exist; each call adds a new empty child, so calling it twice with one
    /// type gives two canvases with the same draw order.
    /// </summary>
    private SceneObject CreateCanvasAndAddToHierarchy(CanvasType canvasType)
    {
      var canvas = new SceneObject(this._rootView.Game)
                   {
                     DrawOrder = (int)canvasType
                   };

      this._rootView.AddChild(canvas);
      return canvas;
    }

    /// <summary>
    /// Order matters: the root view comes before the canvases, RegisterTypes adds this game's
    /// registrations before the preloader is built, and the preloader needs ViewContext and the
    /// game canvas to exist.
    /// </summary>
    protected override void OnInitialize()
    {
      Log.Info("Start game #{0}", this.GameId);
      this.ContestId = this._tournamaniaService.GetContestForGame(this.GameId);

      // For example, game 42 gives the root id "RoomGame42".
      this._rootView = new SceneObject(this._game) { Id = "RoomGame" + this.GameId };
      this._topPanelView = this.CreateCanvasAndAddToHierarchy(CanvasType.TopPanlel);
      this._bottomPanelView = this.CreateCanvasAndAddToHierarchy(CanvasType.BottomPanel);
      this._gameView = this.CreateCanvasAndAddToHierarchy(CanvasType.Game);
      this.ViewContext = this._viewContextFactory.Invoke(this.CreateCanvasAndAddToHierarchy(CanvasType.ViewContext));

      this.RegisterTypes();

      // The preloader draws on the game canvas with a child of ViewContext, and its strategy is
      // made for this GameId and the contest found above.
      this._slotPreloaderController = this._controllerContext.CreateEx<PreloaderController<SlotPreloaderResult>>()
        .WithContext(this.ViewContext.CreateChild())
        .WithCanvas(this._gameView)
        .Set(c =>
        {
          c.Strategy = this._slotPreloaderStrategy(this.GameId, this.ContestId);
        })
        .Build();

      this._notificationCommand = this._commandFactory.Get<ShowNotificationCommand>();
    }

    /// <summary>
    /// async void event handler, so exceptions cannot reach the caller; the execution strategy logs
    /// them as fatal, counts them as handled and returns Unit.Nothing.
    /// </summary>
    private async void TournamaniaServiceOnTournamentWon(HistoryItemLight winInfo)
    {
      await global::Core.Utils.Exec.AsyncBlock(() => ProcessTournamentWon(winInfo)).With(func => this._executionStrategies.ExecuteOnException<Exception>(func, () => Task.FromResult(Unit.Nothing), ex =>
      {
        Log.Fatal($"TournamaniaServiceOnTournamentWon exception {ex.StackTrace}");
        return true;
      })).Build();
    }

    /// <summary>
    /// Updates the tournament panel first, then asks the rate-us service; the like-us service is
    /// asked only when the user made no choice there and the controller is not stopping.
    /// </summary>
    private async Task ProcessTournamentWon(HistoryItemLight winInfo)
    {
      this._tournamaniaPanelView.TournamaniaServiceOnTournamentWon(winInfo);

      var rateUsReason = await this._rateUsService.TournamentsWin(winInfo);

      if (RateUsReason.UserDidChoice != rateUsReason && StopToken.IsCancellationRequested == false)
      {
      var likeUsReason = await this._likeUsService.TournamentsWin(winInfo);
      }

      // Stopping during either await ends the flow here, so no rate-us controller opens after the
      // game has stopped.
      if (StopToken.IsCancellationRequested)
      {
        return;
      }

      await this._topPanelController.CreateAndAddController<RateUsController, RateUsResult>(this._controllerContext, this._loadingOverlayFactory, showLoadingOverlay: true);
    }
    /// <summary>
    /// Attaches the shared panels, registers with the navigation stack, shows the scene and starts
    /// the preloader, then awaits it and hands the result to Redirect.
    /// </summary>
    protected override async void OnStart()
    {
      this._topPanelController.Parent = this;
      this._topPanelController.SetCanvas(this._topPanelView);
      this._topPanelController.SetViewContext(this.ViewContext);
      this._topPanelController.Start();
      this._bottomPanelView.AddChild(this._bottomPanel);

      this._navigationStack.Register(this);
      this.Canvas.AddChild(this._rootView);
      this.AddController(this._slotPreloaderController);
      // Without casino rooms the selector uses its legacy button methods; with them it gets an
      // "up_in_game" state event, and OnStop reverses each path.
      if (!this._gameSession.IsCasinoRoomsEnable())
      {
        this._roomSelector.Modes_MoreCasinosBtn_NextLegacy();
        this._roomSelector.Modes_MoreCasinosBtn_NextBtn_UpLegacy();
      }
      else
      {
        this._roomSelector.MoreCasinos.StateMachine.SendEvent(new ParamEvent<string>("up_in_game"));
      }

      // The right-side panel stays disabled while loading and is enabled only below, after a
      // completed non-bonus load.
      this._appEventAggregator.DisableRightSidePanel.OnNext(Unit.Nothing);
      this._roomSelector.RoomSelected += this.OnRoomSelected;
      this._topPanelController.RoomSelectorController.BannerClicked += this.OnBannerClick;
      this._topPanelController.RoomSelectorController.DisableGameOpenToAllClick();
      // Raised after every subscription is in place and before the preloader result is awaited.
      OnBeforePreloaderComplete(this);
      var result = await this._slotPreloaderController.PreloaderResult;
      // A cancel or stop result, or a bonus response, leaves the right-side panel disabled.
      if (result is PreloaderController<SlotPreloaderResult>.CompleteResult c && c.PreloaderResult.Response.IsBonus == false)
      {
        this._appEventAggregator.EnableRightSidePanel.OnNext(Tuple.Create(SwitchGamesIsAvailable, false));
      }
      this.Redirect(result);
    }

    /// <summary>
    /// Maps a banner's action to a page, popup or game switch; actions not listed do nothing, and
    /// for numeric actions an act_data that does not parse as an int is ignored.
    /// </summary>
    private async void OnBannerClick(UserMessage data)
    {
      switch (data.message_act_id)
      {
        case UserMessage.MessageAction.OPEN_BUY_PAGE:
          this._topPanelController?.OpenPaymentPage(TransactionSourceType.Stampede);
          break;
        case UserMessage.MessageAction.ACCEPT_GIFT:
          this.OpenGiftsPage(GiftPageType.Inbox);
          break;
        case UserMessage.MessageAction.ACCEPT_FRIEND_REQUEST:
          this.OpenGiftsPage(GiftPageType.Invitations);
          break;
        case UserMessage.MessageAction.OPEN_PIGGY:
          this.DispatchBubblingEvent(new OpenPiggyEvent());
          break;
        case UserMessage.MessageAction.INVITE_FRIENDS:
          this.OpenInviteFriendsPopup();
          break;
        case UserMessage.MessageAction.OPEN_BENEFITS:
          this.DispatchBubblingEvent(new OpenTrsWidgetEvent(""));
          break;
        case UserMessage.MessageAction.BUY_BENEFITS:
          this.DispatchBubblingEvent(new OpenTrsWidgetEvent("benefits"));
          break;
        case UserMessage.MessageAction.SHOW_KICKSTARTER_POPUP:
          this.DispatchBubblingEvent(new OpenTrsWidgetEvent("faq_kickstarter_bonus"));
          break;
        case UserMessage.MessageAction.URL:
          this._browser.BrowseUri(data.act_data);
          break;
        case UserMessage.MessageAction.InAppMessage:
          int index;
          if (int.TryParse(data.act_data, out index))
            this.ShowInApp(index);
          break;
        case UserMessage.MessageAction.OpenActiveOfferPopup:
          this.DispatchBubblingEvent(new OpenActiveOfferEvent());
          break;
        case UserMessage.MessageAction.OpenManualEntryPopup:
          int gameId;
          if (int.TryParse(data.act_data, out gameId))
          {
            // For example, act_data "12" looks up room 12 and scrolls to its first game; a room
            // with no games does nothing.
            var gamesInRoom = this._gameSession.Games.AllGamesInRoom(gameId);
            if (gamesInRoom.Length > 0)
            {
              this.Complete(new ScrollToGameResult(this, gamesInRoom[0]));
            }
          }
          break;
        case UserMessage.MessageAction.OpenGameById:
          int roomId;
          if (int.TryParse(data.act_data, out roomId))
          {
            // The parsed number is used directly as a game id, and the result of GetById is passed
            // to the scroll result unchecked.
            GameModel game = this._gameSession.Games.GetById(roomId);
            this.Complete(new ScrollToGameResult(this, game));
          }
          break;
        case UserMessage.MessageAction.OpenTheGame:
          // Hosted on the auth-alive controller rather than here, and the banner's message is
          // handed to it before it starts.
          await this._authAliveController.CreateAndAddController<OpenMachineMessageController, int>(this._controllerContext, this._loadingOverlayFactory, c =>
          {
            c.Message = data;
          });
          break;
        case UserMessage.MessageAction.COLLECT_COUPON:
          // Tied to StopToken, so stopping this controller cancels the coupon collection.
          await this._collectCouponMessageCommand.Execute(data, this, this.StopToken);
          break;
        case UserMessage.MessageAction.ShowBuyNextTierPopup:
          DispatchBubblingEvent(new ShowBuyNextTierPopupEvent());
          break;
      }
    }

    /// <summary>
    /// Runs the two controllers one after the other: the rate-us controller opens only once the
    /// gifts page has finished.
    /// </summary>
    private async void OpenGiftsPage(GiftPageType pageType)
    {
      await this.CreateAndAddController<GiftsController, BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts.GiftsControllerResultBase>(this._controllerContext, this._loadingOverlayFactory, c =>
      { c.PageType = pageType; });

      await this.CreateAndAddController<RateUsController, RateUsResult>(this._controllerContext, this._loadingOverlayFactory, showLoadingOverlay: true);
    }

    /// <summary>
    /// Opens a single in-app message selected by its parsed index instead of the normal run.
    /// </summary>
    private async void ShowInApp(int index)
    {
      await this.CreateAndAddController<InAppMessageController, BRITEVEX.Arena.Arena.InAppResult>(this._controllerContext, this._loadingOverlayFactory, c =>
      {
        c.IsCustomRun = true;
        c.CustomIndex = index;
      }, showLoadingOverlay: true);
    }

    /// <summary>
    /// The permission check runs only for a permanent Facebook login; any other login, or a missing
    /// permission, opens the permission popup in LevelUp mode.
    /// </summary>
    private async void OpenInviteFriendsPopup()
    {
      if (this._gameSession.LoginMode == LoginMode.FbPermanent && await this._socialNetwork.HasPermission(SocialNetworkPermission.InvitableFriends))
      {
        await this.CreateAndAddController<InviteFriendsController, string[]>(this._controllerContext, this._loadingOverlayFactory, c =>
        {
          c.UseOverlay = true;
          c.SelectAll = true;
        }, showLoadingOverlay: true);
      }
      else
      {
        await this.CreateAndAddController<AquirePermissionController, AquireFrindPermissionResult>(this._controllerContext, this._loadingOverlayFactory, c =>
        {
          c.PopupMode = AquireFriendPermissionPopupMode.LevelUp;
        }, showLoadingOverlay: true);
      }
    }

    /// <summary>
    /// Cancels the selector's touch hook first; selecting a room whose next game is the current
    /// game does nothing more, and any other room bubbles a NextRoom fast switch.
    /// </summary>
    private void OnRoomSelected(int roomId)
    {
      this._topPanelController.RoomSelectorController.CancelTouchHook();

      if (this.GamesManager.NextGameIdByRoom(roomId) == this.GameId)
      {
        return;
      }

      this.DispatchBubblingEvent(new FastSwitchGameEvent
      {
        SelectGameParameter = roomId,
        ContestId = this.ContestId,
        SwitchTypeVal = ProcessFastSwitchGameEvent.SwitchType.NextRoom
      });
    }

    /// <summary>
    /// Undoes OnStart and Process: drops the tournament handler, closes any open pay table,
    /// releases the panels and selector, removes the scene and leaves the navigation stack.
    /// </summary>
    protected override void OnStop()
    {
      HandleUnlockRoomOrCasinoCommand.ResetUnlockedGamesList();
      this._tournamaniaService.TournamentWon -= this.TournamaniaServiceOnTournamentWon;
      this.ClosePlayTable();

      // A top panel already given another parent is left as it is, and only a panel still owned
      // here is stopped and detached.
      if (this._topPanelController.Parent == this)
      {
        this._topPanelController.Parent = null;
        this._topPanelController.Stop();
        this._topPanelController.SetCanvas(null);
        this._topPanelController.SetViewContext(null);
      }

      this._bottomPanelView.RemoveChild(this._bottomPanel);

      if (!this._gameSession.IsCasinoRoomsEnable())
      {
        this._roomSelector.Modes_MoreCasinosBtn_Hide();
      }
      else
      {
        this._roomSelector.MoreCasinos.StateMachine.SendEvent(new ParamEvent<string>("up"));
      }

      this._roomSelector.RoomSelected -= this.OnRoomSelected;
      this._topPanelController.RoomSelectorController.BannerClicked -= this.OnBannerClick;
      this._topPanelController.RoomSelectorController.EnableGameOpenToAllClick();
      this.Canvas.RemoveChild(this._rootView);
      this._navigationStack.Unregister(this);
      Log.Info($"GameController for game {this.GameId} stopped");
    }

    /// <summary>
    /// Clearing the selector's Next and Prev commands drops all their handlers, including those
    /// added in Process; the root view and ViewContext are disposed last.
    /// </summary>
    protected override void OnDispose()
    {
      this._slotPreloaderController = null;

      this._roomSelector.NextCommand = null;
      this._roomSelector.PrevCommand = null;
      this._topPanelController = null;

      this._overlay.DisposeIfNotNull();

      this._rootView.Dispose();
      this.ViewContext.Dispose();
      Log.Info($"GameController for game {this.GameId} disposed");
    }

    /// <summary>
    /// Returns true for handled events; anything else, including a machines BackToArenaEvent with
    /// another destination, goes to the base handler.
    /// </summary>
    protected override bool HandleEvent(IEvent e)
    {
      if (e is Logout)
      {
        // A logout is passed down to the children as LogoutResult.Default, and this controller's
        // result is not completed here.
        this.DispatchDivingEvent(LogoutResult.Default);
        return true;
      }

      if (e is FreeSpinsEvent)
      {
        this.HandleFreeSpinsEvents((FreeSpinsEvent)e);
        return true;
      }

      if (e is BRITEVEX.Machines.Controllers.Events.ScrollToRoomEvent)
      {
        var switchGameEvent = (BRITEVEX.Machines.Controllers.Events.ScrollToRoomEvent)e;
        this.Complete(new ScrollToRoomResult(this, switchGameEvent.Game));
        return true;
      }

      if (e is BRITEVEX.Machines.Controllers.Events.ScrollToGameEvent)
      {
        var switchGameEvent = (BRITEVEX.Machines.Controllers.Events.ScrollToGameEvent)e;
        this.Complete(new ScrollToGameResult(this, switchGameEvent.Game));
        return true;
      }

      if (e is SwitchGameEvent)
      {
        var switchGameEvent = (SwitchGameEvent)e;
        this.Complete(new SwitchToGameResult(this, switchGameEvent.GameId, switchGameEvent.ContestId));
        return true;
      }

      if (e is FastSwitchGameEvent)
      {
        var fastSwitchGameEvent = (FastSwitchGameEvent)e;
        // A fast switch is turned into a diving ProcessFastSwitchGameEvent with the same room or
        // game, contest and switch type, so the children carry it out.
        this.DispatchDivingEvent(new ProcessFastSwitchGameEvent
        {
          SelectGameParameter = fastSwitchGameEvent.SelectGameParameter,
          ContestId = fastSwitchGameEvent.ContestId,
          SwitchTypeVal = fastSwitchGameEvent.SwitchTypeVal
        });
        return true;
      }

      if (e is ShowMachineInfoEvent)
        return this.ShowSlotInfo();

      if (e is BRITEVEX.Machines.Controllers.Events.BackToArenaEvent)
      {
        var backToArenaEvent = e as BRITEVEX.Machines.Controllers.Events.BackToArenaEvent;
        if (backToArenaEvent.Destination == BRITEVEX.Machines.Controllers.Events.ArenaDestination.Tournaments)
        {
          this.ShowTournamentsFAQPopup();
          return true;
        }
        else if (backToArenaEvent.Destination == BRITEVEX.Machines.Controllers.Events.ArenaDestination.Default)
        {
          this.BackToArena();
          return true;
        }
      }
      else if (e is BubblingEvent && !((BubblingEvent)e).ViaRoot)
      {
        // Get nested event. Bubbling event wrap some event to  dispatch one level up.
        if (((BubblingEvent)e).Event is BRITEVEX.Machines.Controllers.Events.GiftSharingEvent nestedEvent)
        {
          this.HandleSharingEventsAsync(nestedEvent);
          return true;
        }
      }
      else if(e is DivingEvent)
      {
        if (((DivingEvent)e).Event is ShowRateUsPopupEvent)
        {
          this.ShowRateUsPopup();
          return true;
        }
      }
      else if (e is BRITEVEX.Machines.Controllers.Events.GiftSharingEvent)
      {
        this.HandleSharingEventsAsync((BRITEVEX.Machines.Controllers.Events.GiftSharingEvent)e);
        return true;
      }
      else if (e is SOLMETOR.Controllers.Events.BackToArenaEvent)
      {
        var backToArenaEvent = (SOLMETOR.Controllers.Events.BackToArenaEvent)e;
        this.BackToArena(backToArenaEvent.Destination);
        return true;
      }
      else if(e is OpenTrsWidgetEvent)
      {
        var openTrsWidetEvent = e as OpenTrsWidgetEvent;
        this._topPanelController?.OpenTrsWidget(openTrsWidetEvent.PopupParameter);
        return true;
      }
      else if(e is OpenActiveOfferEvent)
      {
        this._topPanelController?.ShowPersonalOffer(true);
        return true;
      }
      else if(e is OpenPiggyEvent)
      {
        // The piggy and next-tier branches act but do not return, so these events also reach the
        // base handler.
        this._topPanelController?.ShowPiggy(true);
      }
      else if (e is ShowBuyNextTierPopupEvent)
      {
        this._topPanelController?.ShowBuyNextTierPopup();
      }

      return base.HandleEvent(e);
    }

    /// <summary>
    /// Every button in the tournament FAQ plays the same click sound as opening it; the popup is
    /// built by the factory through CreateAndShowPopup.
    /// </summary>
    private async void ShowTournamentsFAQPopup()
    {
      this._appEventAggregator.UISound.OnNext("spin_click");
      var tournamentFAQ = this._uiFactory.CreateAndInitialize<TournamentsFAQ>();
      tournamentFAQ.BackCommand += () => this._appEventAggregator.UISound.OnNext("spin_click");
      tournamentFAQ.NextCommand += () => this._appEventAggregator.UISound.OnNext("spin_click");
      Func<SF.Common.UI.Popup<Unit>> factory = () => new PopupContract<Unit>(tournamentFAQ);
      await this.CreateAndShowPopup(this._loadingOverlayFactory, factory);
    }

    /// <summary>
    /// All exceptions from the rate-us controller are swallowed, so a failed popup never ends the
    /// game.
    /// </summary>
    private async void ShowRateUsPopup()
    {
      try
      {
        await this.CreateAndAddController<RateUsController, RateUsResult>(this._controllerContext, this._loadingOverlayFactory, showLoadingOverlay: true);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Toggles the pay table: when it is open it closes it, otherwise it hides the game, loads the
    /// table for the current aspect ratio and wires paging and touch handling; returns false when
    /// the game has no resources.
    /// </summary>
    private bool ShowSlotInfoInternal()
    {
      this._appEventAggregator.UISound.OnNext("spin_click");
      if (this._infoId)
      {
        this.ClosePlayTable();
        return true;
      }

      this._infoId = true;

      this._slotController.GameView.Active = false;

      Log.Info($"ShowSlotInfoInternal for game: {this.GameId}, contains res: {this._machineResourceFactoryCache.MachineResourceHolders.ContainsKey(this.GameId)}");
      if (false == this._machineResourceFactoryCache.MachineResourceHolders.ContainsKey(this.GameId))
      {
        this._slotController.GameView.Active = true;
        return false;
      }

      var holder = this._machineResourceFactoryCache.MachineResourceHolders[this.GameId];
      var map = holder.Map;

      // Uses the game's own "slot/PayTable" map when present and falls back to "common/popups"
      // otherwise.
      var slotResourceMap = map[map.ContainsKey("slot/PayTable") ? "slot/PayTable" : "common/popups"];

      this._pt = slotResourceMap.Load<SceneObject>("scenePayTable" + this._screenSettings.ScreenRatio.AsAspectString() + ".object");
      this._slotController.IntermediateView.AddChild(this._pt);
      this._slotController.HanldeObjectsVisibilityUnderPaytable(true);

      int cur = 0;
      var mode = this._pt.FindById<SceneObject>("Mode");
      // Page count is the Mode state count minus one, or, when the first state has children, that
      // child count minus one; for example, four flat states give pages p0 to p3 and statesCount
      // 3.
      var statesCount = mode.StateMachine.Children.Count - 1;
      if (statesCount > 0 && mode.StateMachine.Children[0].Children.Count > 0)
      {
        statesCount = mode.StateMachine.Children[0].Children.Count - 1;
      }

      // The top-panel modes, the Mode object and the paging buttons are the objects passed to the
      // touch hook and swipe filter.
      var toNotify = new List<SceneObject> { this.TopPanel.TopPanel.Modes, mode };
      if (statesCount > 0)
      {
        var nextPage = this._pt.FindById<Button>("NextPageBtn");
        var prevPage = this._pt.FindById<Button>("PrevPageBtn");
        nextPage.Clicked += () =>
        {
          this._appEventAggregator.UISound.OnNext("spin_click");
          // cur is moved and clamped into 0..statesCount before the "p" event is sent; with
          // statesCount 3 and cur 3, Next keeps p3.
          mode.StateMachine.SendEvent(new ParamEvent<string>(string.Format("p{0}", cur = (cur + 1).Clamp(0, statesCount))));
          this.UpdateButtons(prevPage, nextPage, cur, statesCount);
        };
        prevPage.Clicked += () =>
        {
          this._appEventAggregator.UISound.OnNext("spin_click");
          mode.StateMachine.SendEvent(new ParamEvent<string>(string.Format("p{0}", cur = (cur - 1).Clamp(0, statesCount))));
          this.UpdateButtons(prevPage, nextPage, cur, statesCount);
        };
        this.UpdateButtons(prevPage, nextPage, cur, statesCount);
        toNotify.Add(nextPage);
        toNotify.Add(prevPage);
      }

      this._roomSelector.MoreCasinos.Visible = false;

      this._touchHook = new TouchHook("Info", this._navigator, this._navigationStack, this._game.Platform.GameThreadEnvironment, toNotify.ToArray());
      this._swipeFilter = new RectangularSwipeFilter(RectangularTouchFilter.Mode.ObjectsOnly, toNotify.ToArray());
      // The swipe filter is added to the navigator root and is removed from the Canceled handler
      // or when the table is closed.
      this._navigator.Root.EventFilters.Add(this._swipeFilter);
      // Canceling the touch hook removes the filter once, plays the click and closes the table.
      this._touchHook.Canceled += () =>
      {
        if (this._swipeFilter != null)
        {
          this._navigator.Root.EventFilters.Remove(this._swipeFilter);
          this._swipeFilter = null;
        }

        this._appEventAggregator.UISound.OnNext("spin_click");
        this.ClosePlayTable();
      };
      this._touchHook.Add(true);
      return true;

    }

    /// <summary>
    /// Runs ShowSlotInfoInternal under an execution strategy that logs errors and leaves for the
    /// lobby; the build is not awaited, and the internal result is not used here.
    /// </summary>
    private bool ShowSlotInfo()
    {
      global::Core.Utils.Exec.AsyncBlock(() => Task.FromResult(this.ShowSlotInfoInternal()))
        .With(func => this._executionStrategies.ExecuteOnException(func, () => Task.FromResult(true), exception =>
        {
          Log.Error("Unhandled exception occured", exception);
          GoToLobbyWithError();
          return true;
        }, false))
        .Build();

      return true;
    }

    private void GoToLobbyWithError()
    {
      this._goToLobbyCommand.Execute();
    }

    /// <summary>
    /// Can be called when no table is open, since each step checks for null or the flag; the info
    /// button resets only when the table was shown, and GameInfoPanelEvent(false) is sent on every
    /// call.
    /// </summary>
    private void ClosePlayTable()
    {
      this._touchHook?.Dispose();
      this._touchHook = null;
      if (this._swipeFilter != null)
      {
        this._navigator.Root.EventFilters.Remove(this._swipeFilter);
        this._swipeFilter = null;
      }

      if (_infoId)
        this._bottomPanel.InfoBtn_Up();
      this._infoId = false;

      if (this._pt != null && this._slotController != null)
      {
        this._slotController.GameView.Active = true;
        this._slotController.IntermediateView.RemoveChild(this._pt, ComponentRemoveMode.Dispose);
      }
      this._roomSelector.MoreCasinos.Visible = true;
      this._slotController?.HanldeObjectsVisibilityUnderPaytable(false);
      this.DispatchDivingEvent(new GameInfoPanelEvent(false));
    }

    /// <summary>
    /// For example, index 0 with maximum 3 sends "dis" to Prev and "up" to Next; at index 3 Next
    /// gets "dis".
    /// </summary>
    private void UpdateButtons(Button prevPage, Button nextPage, int ind, int maxIndex)
    {
      prevPage.StateMachine.SendEvent(new ParamEvent<string>(ind == 0 ? "dis" : "up"));
      nextPage.StateMachine.SendEvent(new ParamEvent<string>(ind == maxIndex ? "dis" : "up"));
    }

    /// <summary>
    /// When the auth-alive controller exists, the share controller lives under it with its factory;
    /// the loading overlay is shown for every login except a permanent Facebook login.
    /// </summary>
    private async void HandleSharingEventsAsync(BRITEVEX.Machines.Controllers.Events.GiftSharingEvent gift)
    {
      ControllerBase controller = this;
      var factory = this._controllerContext;

      if (this._authAliveController != null)
      {
        controller = this._authAliveController;
        factory = this._authAliveController.ControllerContext;
      }

      await controller.CreateAndAddController<ShareGiftController, Unit>(factory, null,
        c => c.Sharing = gift.Sharing, showLoadingOverlay: this._gameSession.LoginMode != LoginMode.FbPermanent);
    }

    private void HandleFreeSpinsEvents(FreeSpinsEvent e) { }

    /// <summary>
    /// Builds the slot on ViewContext and the game canvas; the dispose check throws
    /// OperationCanceledException when the controller is already disposed, which Process catches.
    /// </summary>
    private Task<SlotController> InitSlotController(SlotPreloaderResult preloaderResult, FreeSpinIndicator freeSpinIndicator)
    {
      return this._controllerContext.CreateEx<SlotController>()
        .WithContext(this.ViewContext)
        .WithCanvas(this._gameView)
        .Set(c =>
        {
          this.DisposeToken.ThrowIfCancellationRequested();
          c.Bg = this.Bg;
          c.Params = preloaderResult;
          c.Params.GameEnvironment.FreeSpinIndicator = freeSpinIndicator;
          c.Params.GameEnvironment.BottomPanel = this._bottomPanel;
          c.Params.GameEnvironment.RoomSelector = this._roomSelector;
          c.TopPanel = this.TopPanel;
        })
        .Set(c => c.GameId = this.GameId)
        .Set(c => c.ContestId = this.ContestId)
        .BuildAsync();
    }

    /// <summary>
    /// Leaves with the BackToLobbyTrigger destination, the same way as BackToArenaAsTrigger.
    /// </summary>
    public void Cancel()
    {
      this.BackToArena(ArenaDestination.BackToLobbyTrigger);
    }

    /// <summary>
    /// Marks the game as entered on every call, even when GameResult is already set, and dispatches
    /// GameCompleteEvent only for back-to-arena results.
    /// </summary>
    private void Complete(ResultBase result)
    {
      this._gameSession.GamesWasEntered.Add(this.GameId);
      if (result is BackToArenaResult)
      {
        this.DispatchDivingEvent(GameCompleteEvent.Default);
      }

      this._gameResult.TrySetResult(result);
    }

    public void HideSlotPanel()
    {
      this._gameView.Hidden = true;
    }

    public void Accept() { }

    /// <summary>
    /// Cancel and stop results go back to the arena and a complete result starts the slot; any
    /// other result type does nothing.
    /// </summary>
    private void Redirect(PreloaderController<SlotPreloaderResult>.ResultBase result)
    {
      if (result is PreloaderController<SlotPreloaderResult>.CancelResult || result is PreloaderController<SlotPreloaderResult>.StopResult)
      {
        this.BackToArena();
      }
      else if (result is PreloaderController<SlotPreloaderResult>.CompleteResult)
      {
        this.Process((PreloaderController<SlotPreloaderResult>.CompleteResult) result);
      }
    }

    /// <summary>
    /// Replaces the preloader with the slot, wires the selector and tournament handlers, then
    /// awaits the slot's result; any failure removes the preloader and is treated as a stop, which
    /// leaves to the arena.
    /// </summary>
    private async void Process(PreloaderController<SlotPreloaderResult>.CompleteResult result)
    {
      try
      {
        try
        {
          this._slotController = await this.InitSlotController(result.PreloaderResult, null);
          if (this._slotController == null)
          {
            this.BackToArena();
            return;
          }
        }
        catch (OperationCanceledException)
        {
          this.RemoveController(result.Controller);
          this.Redirect(new SlotController.StopResult(null));
          return;
        }

        // Only the Started handlers present at this point are passed to the slot, and they are
        // detached again right after RemoveAndAdd.
        this._slotController.Started += this.Started;
        this.RemoveAndAdd(result.Controller, this._slotController);

        this._roomSelector.NextCommand += this.OnNextHandle;
        this._roomSelector.PrevCommand += this.OnPrevHandle;
        this._slotController.Started -= this.Started;
        this._tournamaniaService.TournamentWon += this.TournamaniaServiceOnTournamentWon;
        this._tournamaniaService.ForcePollTasks();
        SlotController.ResultBase slotResult = await this._slotController.SlotResult;
        this.Redirect(slotResult);
      }
      catch
      {
        this.RemoveController(result.Controller);
        this.Redirect(new SlotController.StopResult(null));
      }
    }

    /// <summary>
    /// Prev counts as active only in its "up" state.
    /// </summary>
    private void OnPrevHandle()
    {
      bool isRoomSelectorActive = this._roomSelector.Prev.StateMachine.GetActiveStates().Any(s => s.Id == "up");
      // Switching needs at least two playable games: supported by the machine table, unlocked,
      // released, not in maintenance and supported by code. Otherwise a machine-locked notice is
      // shown.
      if (this._gameSession.Games.All.Count(g => this._machineTable.IsSupported(g.GameId) && !g.IsLocked && !g.IsComingSoon && !g.IsMaintenance && g.IsSupportedByCode) <= 1)
      {
        this._notificationCommand.ExecuteMachineLocked(this.Canvas, this.StopToken);
      }
      else if (isRoomSelectorActive)
      {
        this.DispatchBubblingEvent(new FastSwitchGameEvent { SelectGameParameter = this.GameId, ContestId = this.ContestId, SwitchTypeVal = ProcessFastSwitchGameEvent.SwitchType.Prev });
      }
    }

    /// <summary>
    /// Unlike Prev, Next also counts as active in "up_legacy", the state set when casino rooms are
    /// off.
    /// </summary>
    protected void OnNextHandle()
    {
      bool isRoomSelectorActive = this._roomSelector.Next.StateMachine.GetActiveStates()
                                    .Any(s => s.Id == "up" ||
                                              s.Id == "up_legacy");
      if (this._gameSession.Games.All.Count(g => this._machineTable.IsSupported(g.GameId) && !g.IsLocked && !g.IsComingSoon && !g.IsMaintenance && g.IsSupportedByCode) <= 1)
      {
        this._notificationCommand.ExecuteMachineLocked(this.Canvas, this.StopToken);
      }
      else if (isRoomSelectorActive)
      {
        this.DispatchBubblingEvent(new FastSwitchGameEvent { SelectGameParameter = this.GameId, ContestId = this.ContestId, SwitchTypeVal = ProcessFastSwitchGameEvent.SwitchType.Next });
      }
    }

    /// <summary>
    /// Stop leaves for the arena, logout bubbles LogoutFromSlotGame and then completes, and a fast
    /// switch completes with the slot's event; a bonus result only breaks into an attached debugger
    /// and does not complete GameResult.
    /// </summary>
    private void Redirect(SlotController.ResultBase result)
    {
      if (result is SlotController.StopResult)
      {
        this.BackToArena();
      }
      else if (result is SlotController.LogoutFromSlotResult)
      {
        this.DispatchBubblingEvent(new LogoutFromSlotGame());
        this.Complete(new LogoutGameResult(this));
      }
      else if (result is SlotController.FastSwitchToGameResult)
      {
        var switchToGameResult = result as SlotController.FastSwitchToGameResult;
        this.Complete(new FastSwitchToGameResult(this, switchToGameResult.Event));
      }
      else if (result is SlotController.ToBonusGameResult)
      {
        if (Debugger.IsAttached)
        {
          Debugger.Break();
        }
      }
    }

    public void BackToArenaAsTrigger()
    {
      this.BackToArena(ArenaDestination.BackToLobbyTrigger);
    }

    /// <summary>
    /// Runs on the game thread; the loading overlay is shown once and reused, and since GameResult
    /// accepts only its first result, repeated calls do not change it.
    /// </summary>
    private void BackToArena(ArenaDestination destination = ArenaDestination.Default)
    {
      this._game.Platform.GameThreadEnvironment.MarshalAsync(() =>
      {
        this._overlay = this._overlay ?? this._loadingOverlayFactory.Show(this.ViewContext);
        this.Complete(new BackToArenaResult(this, destination, BRITEVEX.Arena.Arena.Arena.ArenaRoom.Default));
      });
    }

    /// <summary>
    /// Collects this game's registrations in a new builder and merges them into the shared
    /// component registry, so later resolves from that context find them.
    /// </summary>
    private void RegisterTypes()
    {
      var builder = new ContainerBuilder();

      this.RegisterServices(builder);
      this.RegisterViews(builder);

      var apiType = ApiType.Cloud;
      // IGameApi and BetManager are resolved by the Cloud key, one instance per lifetime scope.
      builder.Register(ctx => ctx.ResolveKeyed<IGameApi>(apiType))
        .As<IGameApi>()
        .InstancePerLifetimeScope();

      builder.Register(ctx => ctx.ResolveKeyed<BetManager>(apiType))
        .As<BetManager>()
        .InstancePerLifetimeScope();

      builder.RegisterType<BetCalculator>();

      // Registers the cached resource manager of this GameId as the machines resource manager.
      builder.RegisterInstance(this._machineResourceFactoryCache.ResourceManagers[this.GameId])
        .As<BRITEVEX.Machines.Resources.IResourceManager>();

      builder.RegisterType<MachinesEventAggregator>()
        .InstancePerLifetimeScope();

      // Slot component types come from the machine table entry for this game.
      var components = this._machineTable.GetSlotData(this.GameId).ComponentsTypes;
      this.RegisterSlotComponents(builder, components);
      this.RegisterMiniGames(builder);

      builder.Update(this._componentContext.ComponentRegistry);
    }

    /// <summary>
    /// ExternallyOwned registrations are not disposed by Autofac, so the controllers that create
    /// them must dispose them.
    /// </summary>
    private void RegisterServices(ContainerBuilder builder)
    {
      builder.RegisterGeneric(typeof(PreloaderController<>))
        .ExternallyOwned();

      builder.RegisterType<SlotController>()
        .ExternallyOwned();

      builder.RegisterType<MachinesExecutionStrategies>();

      // PropertiesAutowired also fills LevelUpController's settable properties from the container.
      builder.RegisterType<LevelUpController>().ExternallyOwned().PropertiesAutowired();

      builder.RegisterType<ClassicBalanceCheckController>().ExternallyOwned();
    }

    /// <summary>
    /// Scans the assembly that defines MachinesSceneResourceAttribute and registers every type
    /// marked with it as itself.
    /// </summary>
    private void RegisterViews(ContainerBuilder builder)
    {
      builder.RegisterAssemblyTypes(typeof(MachinesSceneResourceAttribute).GetTypeInfo().Assembly)
        .Where(t => t.GetTypeInfo().GetCustomAttributes<MachinesSceneResourceAttribute>().Any())
        .AsSelf()
        .ExternallyOwned();
    }

    /// <summary>
    /// Each component is registered under both its base type and its own type, so in one lifetime
    /// scope both resolve to the same instance, which Autofac does not dispose.
    /// </summary>
    private void RegisterSlotComponents(ContainerBuilder builder, IEnumerable<ComponentType> types)
    {
      foreach (var pair in types)
      {
        builder.RegisterType(pair.Type)
          .As(pair.BaseType, pair.Type)
          .InstancePerLifetimeScope()
          .ExternallyOwned();
      }
    }

    private void RegisterMiniGames(ContainerBuilder builder)
    {
    }
  }
}
