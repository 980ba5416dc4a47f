/*
 * Builds the scene tree for one slot game, wires its components to the data handed over by
 * preloading, runs the game state machine, and resolves SlotResult when the game stops, logs out
 * or fast-switches to another game. OnInitialize creates the canvases under an intermediate view
 * and initializes each slot component in turn; if one fails, it undoes its work and resolves with
 * a StopResult. OnStart subscribes to bet, promotion and view-context events, attaches the
 * intermediate view to Canvas, starts the components and then the state machine. HandleEvent turns
 * incoming events into spins or results, and OnStop and OnDispose undo the subscriptions and the
 * tree. Locking either view context deactivates the reel root scene and freezes the bottom panel
 * until it is unlocked.
 */
namespace SOLMETOR.Controllers.Slot
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Autofac;
    using Core;
    using Facebook.Common;
    using Evtero;
    using Evtero.Components;
    using Evtero.Ext;
    using Evtero.Scene.V2;
    using ReelsEngine.BaseGame.StateMachine;
    using RemoteResources;
    using room0.Sounds;
    using SF.Common;
    using SF.Common.Controllers.Infra;
    using SF.Common.EventStreaming;
    using SF.Common.Screen;
    using SF.Common.UI;
    using SF.Common.Utils;
    using BRITEVEX.Machines;
    using BRITEVEX.Machines.Controllers.Popups;
    using BRITEVEX.Machines.Networking.Model;
    using BRITEVEX.Machines.Resources;
    using BRITEVEX.Machines.Tournamania.Controllers;
    using BRITEVEX.Machines.UI;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Analytics;
    using BRITEVEX.Shared.Analytics.EventStreaming.Events;
    using BRITEVEX.Shared.API.Model.Contest;
    using BRITEVEX.Shared.API.Model.Lobby;
    using BRITEVEX.Shared.API.Model.Lobby.Promotions;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Common.Views.Overlays;
    using BRITEVEX.Shared.Utils;
    using VDS.Areas.MachineScreen;
    using VDS.Areas.MachineScreen.Balance;
    using AppEventAggregator = SF.Common.AppEventAggregator;
    using Bet = BRITEVEX.Machines.Bet;
    using Unit = Evtero.Unit;

    public class SlotController : ControllerBase
    {
        /// <summary>
        /// Raised with the hide flag by HanldeObjectsVisibilityUnderPaytable before it toggles the
        /// named scene objects; the no-op default lets it be invoked with no subscribers.
        /// </summary>
        public event Action<bool> HanldeVisibilityUnderPaytableEvent = _ => { };
        private readonly ScreenManager _screenManager;
        private readonly Game _game;
        private readonly MachineTable _machineTable;
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly BetManager _betManager;
        private readonly GameSession _gameSession;
        private readonly MachinesViewContext.Factory _viewContextFactory;
        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly UIFactory _uiFactory;
        private readonly RenvatraAnalytics _analytics;
        private readonly RootEventAggregator _rootEventAggregator;
        private readonly IEventStreaming _eventStreaming;

        /// <summary>
        /// Each value is cast to the DrawOrder of the canvas created for it, so renumbering changes
        /// how canvases that share a parent are ordered.
        /// </summary>
        private enum CanvasType
        {
            ReelContainer = 0,
            Foreground = 1,
            Contest = 2,
            BottomPanel = 3,
            ContestTopMost = 4,
            Popups = 5
        }

        /// <summary>
        /// Created in the constructor and cleared by SetSlotResult once it is completed, so
        /// SlotResult must be read before a result is set.
        /// </summary>
        private TaskCompletionSource<ResultBase> _slotResult;

        /// <summary>
        /// Completes with StopResult, LogoutFromSlotResult or FastSwitchToGameResult from
        /// HandleEvent, or with StopResult when component initialization fails.
        /// </summary>
        public Task<ResultBase> SlotResult => _slotResult.Task;

        private SceneObject _gameView;
        private SceneObject _intermediateView;
        private SceneObject _contestView;
        private SceneObject _foregroundView;
        private GameStateMachine<SpinResponseEx> _gameStateMachine;
        private MachinesViewContext _gameViewContext;
        private TournamaniaGameController _tournamaniaController;
        private bool _isWideSlot;
        /// <summary>
        /// Makes OnComplete run once, although both HandleEvent and OnDispose call it.
        /// </summary>
        private bool _isCompleted;
        /// <summary>
        /// Snapshot of the MaxBetsOnLowBalance promotion taken in OnStart; with it set, the max-bet
        /// kick stays enabled at max bet even if that promotion is switched off later.
        /// </summary>
        private bool _wasHigherMaxBetEnabledOnStart;
        /// <summary>
        /// Both the slot's popup view context and the global ViewContext route their lock and
        /// unlock events into this one holder in OnStart.
        /// </summary>
        private HoldAction _activeSceneHolder;
        private SceneObject _topMostView;
        private SlotScenes _slotScenes;
        /// <summary>
        /// Starts empty so the loops in OnStart and OnDispose do nothing when initialization aborts
        /// before the array is filled.
        /// </summary>
        private SOLMETOR.Areas.Machine.SlotComponentBase[] _components = new SOLMETOR.Areas.Machine.SlotComponentBase[0];

        public SOLMETOR.LobbyScreen.TopPanelController TopPanel { get; set; }
        public SlotPreloaderResult Params { get; set; }
        public int GameId { get; set; }
        public long ContestId { get; set; }

        public SceneObject GameView => _gameView;
        public SceneObject IntermediateView => _intermediateView;
        public SceneObject Bg { get; set; }

        /// <summary>
        /// Uses _gameView.Game, so _gameView must exist first; the new canvas goes under
        /// _intermediateView when addToIntermediate is set, otherwise under _gameView.
        /// </summary>
        private SceneObject CreateCanvasAndAddToHierarchy(CanvasType canvasType, bool addToIntermediate = false)
        {
            var sceneObject = new SceneObject(_gameView.Game)
            {
                DrawOrder = (int)canvasType,
            };
            if (addToIntermediate)
            {
                _intermediateView.AddChild(sceneObject);
            }
            else
            {
                _gameView.AddChild(sceneObject);
            }
            return sceneObject;
        }

        public event Action Started = () => { };

        public SlotController(
            ScreenManager screenManager,
            Game game,
            MachineTable machineTable,
            ControllerFactory controllerContext,
            IOverlayFactory loadingOverlayFactory,
            BetManager betManager,
            GameSession gameSession,
            MachinesViewContext.Factory viewContextFactory,
            MachinesEventAggregator machinesEventAggregator,
            AppEventAggregator appEventAggregator,
            UIFactory uiFactory,
            RenvatraAnalytics analytics,
            RootEventAggregator rootEventAggregator, 
            IEventStreaming eventStreaming)
        {
            _screenManager = screenManager;
            _game = game;
            _machineTable = machineTable;
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
            _betManager = betManager;
            _gameSession = gameSession;
            _viewContextFactory = viewContextFactory;
            _machinesEventAggregator = machinesEventAggregator;
            _appEventAggregator = appEventAggregator;
            _uiFactory = uiFactory;
            _analytics = analytics;
            _rootEventAggregator = rootEventAggregator;
            _eventStreaming = eventStreaming;
            _slotResult = new TaskCompletionSource<ResultBase>();
        }

        protected override void OnInitialize()
        {
            _slotScenes = new SlotScenes();
            _gameView = new SceneObject(_game) { Id = "SlotController.GameView" };
            _intermediateView = new SceneObject(_game) { Id = "SlotController.IntermediateView" };
            // The game view sits inside the intermediate view, and only the intermediate view is
            // attached to Canvas (in OnStart), so every canvas moves with it.
            _intermediateView.AddChild(_gameView);
            // Each slot gets its own TickableObject, disposed in OnComplete; OnActiveChanged keeps
            // it active exactly when the reel root scene is not.
            Params.GameEnvironment.TickableObject = new TickableObject(_game);
            MachineTable.SlotData slotData = _machineTable.GetSlotData(GameId);
            var slotComponents = slotData.SlotComponents;
            _isWideSlot = slotData.SlotParameters.Wide;
            _slotScenes.ReelSceneContainer = CreateCanvasAndAddToHierarchy(CanvasType.ReelContainer);
            _slotScenes.ReelScene = new SceneObject(_game);
            _slotScenes.BottomPanelScene = CreateCanvasAndAddToHierarchy(CanvasType.BottomPanel);
            // The popups canvas is a sibling of the game view, and the game view context at 170 is
            // built on it.
            _slotScenes.PopupsScene = CreateCanvasAndAddToHierarchy(CanvasType.Popups, true);
            // The reel scene nested in its container becomes RootScene, and the container becomes
            // RootSceneOwner in the environment.
            _slotScenes.ReelSceneContainer.AddChild(_slotScenes.ReelScene);
            Params.GameEnvironment.Sounds = _uiFactory.CreateAndInitialize<Sounds>();
            Params.GameEnvironment.RootScene = _slotScenes.ReelScene;
            Params.GameEnvironment.RootSceneOwner = _slotScenes.ReelSceneContainer;
            _gameViewContext = _viewContextFactory(_slotScenes.PopupsScene);
            // Receives Bg in OnStart.
            _foregroundView = CreateCanvasAndAddToHierarchy(CanvasType.Foreground, true);
            _foregroundView.Id = "SlotController.ContestView";
            // The contest and top-most canvases and the tournament controller exist only with
            // TournaMania enabled; otherwise _tournamaniaController stays null, which OnDispose
            // checks.
            if (_gameSession.IsFeatureEnabled(GameFeature.TournaMania))
            {
                _contestView = CreateCanvasAndAddToHierarchy(CanvasType.Contest, true);
                _contestView.Id = "SlotController.ContestView";
                _topMostView = CreateCanvasAndAddToHierarchy(CanvasType.ContestTopMost, true);
                _topMostView.Id = "SlotController.TopMostView";
                _tournamaniaController = InitTournamaniaController();
                AddController(_tournamaniaController);
            }
            // Holds the components that initialized successfully, in order, so that a failure
            // disposes only those.
            var slotComponentsCopy = new List<SOLMETOR.Areas.Machine.SlotComponentBase>();
            foreach (var sc in slotComponents)
            {
                try
                {
                    // If the controller is disposed mid-loop, this throws into the catch below and
                    // is handled like a failed component.
                    DisposeToken.ThrowIfCancellationRequested();
                    sc.Parent = this;
                    sc.GameId = Params.GameId;
                    sc.ContestId = Params.ContestId;
                    sc.GameViewContext = _gameViewContext;
                    sc.GlobalViewContext = ViewContext;
                    sc.SetViewContext(sc.GlobalViewContext);
                    sc.Scenes = _slotScenes;
                    // Every component shares _gameView as its canvas, the same _slotScenes and the
                    // same GameEnvironment.
                    sc.SetCanvas(_gameView);
                    sc.ResourceManager = Params.ResourceProvider;
                    sc.StartGameResponse = Params.Response;
                    sc.GameEnvironment = Params.GameEnvironment;
                    sc.Initialize();
                }
                catch
                {
                    // On failure the view tree is detached, the components already initialized are
                    // disposed and the result is StopResult; _gameStateMachine, _components and
                    // the subscriptions below stay unset.
                    Canvas.RemoveChild(_intermediateView);
                    RemoveController(_tournamaniaController);
                    foreach (var copuSc in slotComponentsCopy)
                    {
                        copuSc.Dispose();
                    }
                    SetSlotResult(new StopResult(null));
                    return;
                }
                slotComponentsCopy.Add(sc);
            }
            // Read only after every component has initialized, so whatever the environment holds
            // at that point is used.
            _gameStateMachine = Params.GameEnvironment.GameStateMachine;
            _components = slotComponentsCopy.ToArray();
            // Components become child controllers only once all of them have initialized.
            foreach (var sc in _components)
            {
                AddController(sc);
            }
            // Ties the reel engine to scene updates by placing _usO under the root scene;
            // OnDispose removes it.
            _usO = new SOLMETOR.Infra.UpdatableSceneObject(_game, Params.GameEnvironment.ReelEngine);
            Params.GameEnvironment.RootScene.AddChild(_usO);
            _activeSceneHolder = new HoldAction(OnContextLocked, OnContextUnlocked);
            // Root-level lock and unlock events call the handlers directly, bypassing
            // _activeSceneHolder; weak subscriptions are disposed in OnDispose.
            _lockContextSubsciption = _rootEventAggregator.LockSlotContext.WeakSubscribe(this, (o, v) => OnContextLocked());
            _unlockContextSubsciption = _rootEventAggregator.UnlockSlotContext.WeakSubscribe(this, (o, v) => OnContextUnlocked());
            // Any spin closes the top panel menu; TopPanel may be null here.
            _spinClickSubscribe = _machinesEventAggregator.Spin.WeakSubscribe(this, (o, v) => TopPanel?.HideMenu(false));
        }

        /// <summary>
        /// Must run after _topMostView and _contestView are created, because the builder captures
        /// both.
        /// </summary>
        private TournamaniaGameController InitTournamaniaController()
        {
            return _controllerContext.CreateEx<TournamaniaGameController>()
                .Set(c => c.InfoRequestTask = Params.ContestInfoTask)
                .Set(c => c.GameId = GameId)
                .Set(c => c.TopMostView = _topMostView)
                .Set(c => c.OnStateChange += _ => { })
                .WithContext(ViewContext)
                .WithCanvas(_contestView)
                .Build();
        }

        /// <summary>
        /// Inverts the root scene's state: when the reels deactivate on a context lock, the
        /// tickable object turns on, and the reverse on unlock.
        /// </summary>
        private void OnActiveChanged(GameComponent gameComponent)
        {
            Params.GameEnvironment.TickableObject.Active = !gameComponent.Active;
        }

        private void OnProcessMaxBetKick()
        {
            ConfigureMaxBetKick(_betManager.CurrentBet, false);
        }

        /// <summary>
        /// True only when the BonusPromotions feature and the Kick promotion are on and
        /// FreeSpinsOnLowBalance is off.
        /// </summary>
        public bool HasMaxBetKick =>
            _gameSession.IsFeatureEnabled(GameFeature.BonusPromotions) &&
            _gameSession.Promotions.IsEnabled(GamePromotion.Kick) &&
            !_gameSession.Promotions.IsEnabled(GamePromotion.FreeSpinsOnLowBalance);

        /// <summary>
        /// Trace: without HasMaxBetKick the kick is disabled with no tooltip. With it, at max bet,
        /// the kick is enabled if the start snapshot was on or MaxBetsOnLowBalance is now off;
        /// otherwise it is disabled, showing the tooltip when asked. For example, at max bet with
        /// the promotion off at start but on now, the kick is disabled.
        /// </summary>
        private void ConfigureMaxBetKick(Bet bet, bool showMaxBetTooltip)
        {
            if (HasMaxBetKick)
            {
                if (bet == _betManager.MaxBet
                        && (_wasHigherMaxBetEnabledOnStart
                        || !_gameSession.Promotions.IsEnabled(GamePromotion.MaxBetsOnLowBalance)))
                {
                    TopPanel.EnableMaxBetKick(false);
                    return;
                }
                TopPanel.DisableMaxBetKick(showMaxBetTooltip);
            }
            else
            {
                TopPanel.DisableMaxBetKick(false);
            }
        }

        /// <summary>
        /// Only a bet change passes true, so the max-bet tooltip appears only in response to the
        /// player changing the bet.
        /// </summary>
        private void OnBetChanged(Bet bet)
        {
            ConfigureMaxBetKick(bet, true);
        }

        private void OnPromotionsChanged()
        {
            ConfigureMaxBetKick(_betManager.CurrentBet, false);
        }

        protected override void OnStart()
        {
            // Must precede the first ConfigureMaxBetKick call at 290, which reads it.
            _wasHigherMaxBetEnabledOnStart = _gameSession.Promotions.IsEnabled(GamePromotion.MaxBetsOnLowBalance);
            _betManager.BetChanged += OnBetChanged;
            _gameSession.PromotionsChanged += OnPromotionsChanged;
            TopPanel.ProcessMaxBetKick += OnProcessMaxBetKick;
            ConfigureMaxBetKick(_betManager.CurrentBet, false);
            // Every handler attached here is detached in OnStop.
            _gameViewContext.ContextLocked += _activeSceneHolder.Hold;
            _gameViewContext.ContextUnlocked += _activeSceneHolder.Release;
            ViewContext.ContextLocked += _activeSceneHolder.Hold;
            ViewContext.ContextUnlocked += _activeSceneHolder.Release;
            Params.GameEnvironment.RootScene.ActiveChanged += OnActiveChanged;
            Params.ResourceProvider.Initialize();
            Canvas.AddChild(_intermediateView);
            // Bg is detached from its current parent and moved into the foreground canvas.
            _foregroundView.AddChild(Bg.ExtractedFromParent());
            // Started listeners run before any component starts.
            Started();
            foreach (var sc in _components)
            {
                sc.Start();
            }
            // The state machine starts with the start-game response only if the controller is
            // still Active after the component starts.
            if (State == ControllerState.Active)
            {
                _gameStateMachine.DoStart(Params.Response);
            }
            _analytics.LogEvent(() => new MachineLoadedEvent(GameId, Params.LoadingTime));
        }

        /// <summary>
        /// Mirrors the eight subscriptions made in OnStart; the view tree and the components remain
        /// until OnDispose.
        /// </summary>
        protected override void OnStop()
        {
            TopPanel.ProcessMaxBetKick -= OnProcessMaxBetKick;
            _gameSession.PromotionsChanged -= OnPromotionsChanged;
            _betManager.BetChanged -= OnBetChanged;
            _gameViewContext.ContextLocked -= _activeSceneHolder.Hold;
            _gameViewContext.ContextUnlocked -= _activeSceneHolder.Release;
            ViewContext.ContextLocked -= _activeSceneHolder.Hold;
            ViewContext.ContextUnlocked -= _activeSceneHolder.Release;
            Params.GameEnvironment.RootScene.ActiveChanged -= OnActiveChanged;
        }

        /// <summary>
        /// Clears the ShowNotEnoughCoinsPopup session property and disposes the tickable object and
        /// the state machine; the null check covers initialization that ended before the state
        /// machine was read.
        /// </summary>
        private void OnComplete()
        {
            if (_isCompleted)
            {
                return;
            }
            _isCompleted = true;
            _gameSession.SetProperty("ShowNotEnoughCoinsPopup", false);
            Params.GameEnvironment.TickableObject.Dispose();
            _gameStateMachine?.Dispose();
        }

        /// <summary>
        /// Order: subscriptions first, then OnComplete (a no-op if it already ran), then child
        /// controllers, _usO, sounds, the view tree and finally the game view context.
        /// </summary>
        protected override void OnDispose()
        {
            _spinClickSubscribe?.Dispose();
            _lockContextSubsciption?.Dispose();
            _unlockContextSubsciption?.Dispose();
            OnComplete();
            foreach (var sc in _components)
            {
                RemoveController(sc);
            }
            if (_tournamaniaController != null)
            {
                RemoveController(_tournamaniaController);
            }
            Params.GameEnvironment.RootScene.RemoveChild(_usO);
            Params.GameEnvironment.Sounds.Dispose();
            Canvas.RemoveChild(_intermediateView);
            _gameViewContext.Dispose();
        }

        /// <summary>
        /// Bottom panel states are restored only outside autospins; reactivating the root scene
        /// also deactivates the tickable object through OnActiveChanged.
        /// </summary>
        private void OnContextUnlocked()
        {
            if (!Params.GameEnvironment.SlotState.IsAutospins)
            {
                _machinesEventAggregator.RestoreBottomPanelStates.OnNext(Unit.Nothing);
            }
            Params.GameEnvironment.RootScene.Active = true;
            LockSpinBgSound(false);
        }

        /// <summary>
        /// States are saved before the panel is disabled so that OnContextUnlocked can restore
        /// them.
        /// </summary>
        private void OnContextLocked()
        {
            _machinesEventAggregator.SaveBottomPanelStates.OnNext(Unit.Nothing);
            _machinesEventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
            Params.GameEnvironment.RootScene.Active = false;
            LockSpinBgSound(true);
        }

        /// <summary>
        /// A true value silences the "reel_spin_background" stream; if the sounds lack that object,
        /// nothing happens.
        /// </summary>
        private void LockSpinBgSound(bool value)
        {
            var streamingSceneObject = Params.GameEnvironment.Sounds.FindById<StreamingSceneObject>("reel_spin_background");
            if (streamingSceneObject != null)
            {
                streamingSceneObject.Active = !value;
            }
        }

        private IDisposable _lockContextSubsciption;
        private IDisposable _unlockContextSubsciption;
        private IDisposable _spinClickSubscribe;
        private SOLMETOR.Infra.UpdatableSceneObject _usO;

        /// <summary>
        /// Fire-and-forget: the method returns at the first await, and its spin happens later if
        /// the balance check succeeds.
        /// </summary>
        private async void DoSpin(bool isFreeSpin)
        {
            // Sends the first-spin event while the session flag is false, then sets it, so the
            // event is sent once per session.
            if (!_gameSession.IsFirstSpin)
            {
                _eventStreaming.SendEvent(new FirstTimeSpinEvent(DateTime.Now.ToUnixTimeTotalMilliseconds(), GameId));
                _gameSession.IsFirstSpin = true;
            }
            // Spins at once when free or affordable. For example, a balance of 500 against a total
            // bet of 1000 opens the balance-check popup instead.
            if (isFreeSpin || _gameSession.Balance >= _betManager.TotalBet)
            {
                _gameStateMachine.DoSpin();
            }
            else
            {
                // The bottom panel stays disabled while the popup is open and is re-enabled
                // afterwards whatever the outcome; a spin follows only on an Ok result.
                _machinesEventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
                var popupResult = await this.CreateAndAddController<
                    ClassicBalanceCheckController,
                    BalanceCheckResult>(_controllerContext, _loadingOverlayFactory);
                _machinesEventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
                _appEventAggregator.EnableRightSidePanel.OnNext(new Tuple<bool, bool>(false, false));
                _appEventAggregator.RoomPanelShow.OnNext(false);
                if (popupResult.IsCompleted && popupResult.Result == BalanceCheckResult.Ok)
                {
                    _gameStateMachine.DoSpin();
                }
            }
        }

        /// <summary>
        /// Reports the bonus outcome by dispatching a BonusGameEndedEvent through the controller
        /// hierarchy.
        /// </summary>
        public void SetBonusResult(double bonusResult, WinType winType)
        {
            DispatchDivingEvent(new Controllers.Events.BonusGameEndedEvent(bonusResult, winType));
        }

        /// <summary>
        /// The null-conditional together with clearing the field makes every call after the first
        /// do nothing.
        /// </summary>
        private void SetSlotResult(ResultBase result)
        {
            _slotResult?.TrySetResult(result);
            _slotResult = null;
        }

        /// <summary>
        /// Toggles "Lines", "LinesTop", "Banner" and "Decorations" under the game view, skipping
        /// any that are absent; subscribers are notified first.
        /// </summary>
        public void HanldeObjectsVisibilityUnderPaytable(bool hide)
        {
            HanldeVisibilityUnderPaytableEvent(hide);
            var lines = _gameView.FindById<SceneObject>("Lines");
            if (lines != null)
            {
                lines.Visible = !hide;
            }
            var linesTop = _gameView.FindById<SceneObject>("LinesTop");
            if (linesTop != null)
            {
                linesTop.Visible = !hide;
            }
            var banner = _gameView.FindById<SceneObject>("Banner");
            if (banner != null)
            {
                banner.Visible = !hide;
            }
            var decorations = _gameView.FindById<SceneObject>("Decorations");
            if (decorations != null)
            {
                decorations.Visible = !hide;
            }
        }

        /// <summary>
        /// Every recognized event except GameInfoPanelEvent is consumed by returning true; that one
        /// forwards its lock flag and then falls through to the base handler.
        /// </summary>
        protected override bool HandleEvent(global::Core.Controllers.Infra.Events.IEvent e)
        {
            if (e is Controllers.Events.GameCompleteEvent)
            {
                OnComplete();
                SetSlotResult(new StopResult(null));
                return true;
            }
            if (e is Controllers.Game.ProcessFastSwitchGameEvent)
            {
                var switchEvent = (Controllers.Game.ProcessFastSwitchGameEvent) e;
                // Unlike stop and logout, a fast switch does not call OnComplete; the switch
                // parameters are copied into a new FastSwitchGameEvent.
                SetSlotResult(new FastSwitchToGameResult(null, new Controllers.Game.FastSwitchGameEvent
                {
                    SelectGameParameter = switchEvent.SelectGameParameter,
                    ContestId = switchEvent.ContestId,
                    SwitchTypeVal = switchEvent.SwitchTypeVal,
                }));
                return true;
            }
            if (e is Controllers.Events.LogoutResult)
            {
                OnComplete();
                SetSlotResult(new LogoutFromSlotResult(null));
                return true;
            }
            if (e is Controllers.Events.DoSpinEvent)
            {
                // The spin request is consumed even when the game view is inactive and no spin
                // happens.
                if (GameView.Active)
                {
                    DoSpin(((Controllers.Events.DoSpinEvent) e).IsFreeSpin);
                }
                return true;
            }
            if (e is Controllers.Events.BonusGameStartEvent)
            {
                // Consumed with no action, so the event does not reach the base handler.
                return true;
            }
            if (e is Areas.MachineScreen.Events.GameInfoPanelEvent)
            {
                _machinesEventAggregator.LockInfoPanel.OnNext(((Areas.MachineScreen.Events.GameInfoPanelEvent) e).IsLocked);
            }
            return base.HandleEvent(e);
        }
        /// <summary>
        /// Every result in this file is created with a null controller.
        /// </summary>
        public class StopResult : ResultBase
        {
            public StopResult(SlotController controller) : base(controller)
            {
            }
        }

        public class LogoutFromSlotResult : ResultBase
        {
            public LogoutFromSlotResult(SlotController controller)
                : base(controller)
            {
            }
        }

        public class FastSwitchToGameResult : ResultBase
        {
            private readonly Controllers.Game.FastSwitchGameEvent _event;
            public Controllers.Game.FastSwitchGameEvent Event => _event;

            public FastSwitchToGameResult(SlotController controller, Controllers.Game.FastSwitchGameEvent ev) : base(controller)
            {
                _event = ev;
            }
        }

        /// <summary>
        /// Carries whether the bonus was restored and the spin response that led to it, plus a
        /// preloader strategy set after construction.
        /// </summary>
        public class ToBonusGameResult : ResultBase
        {
            public bool IsRestored { get; private set; }
            public BRITEVEX.Machines.Controllers.PreloaderStrategy.IPreloaderStrategy<BRITEVEX.Machines.Controllers.PreloaderResults.BonusPreloaderResultBase>
                PreloaderStrategy { get; set; }
            public SpinResponseEx SpinResponse { get; private set; }
            public ToBonusGameResult(SlotController controller, bool isRestored, SpinResponseEx spinResponse) : base(controller)
            {
                IsRestored = isRestored;
                SpinResponse = spinResponse;
            }
        }

        /// <summary>
        /// Common base that lets SlotResult's task carry any of the result types above.
        /// </summary>
        public class ResultBase : ControllerResultBase
        {
            public ResultBase(SlotController controller) : base(controller)
            {
            }
        }

    }
}
