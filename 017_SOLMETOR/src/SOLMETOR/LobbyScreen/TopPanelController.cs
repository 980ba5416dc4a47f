/*
 * Runs the lobby's top bar. It binds the panel's buttons to popups, commands and menu toggles,
 * builds child controllers for the piggy bank, the Trs tooltip and the room selector, and keeps
 * the coin balance, experience bar, level, promotions, loyalty status, sale badge and inbox count
 * in step with the game session and its services. OnInitialize wires the panel and must run first.
 * OnStart then puts the scene objects on the canvas, seeds the shown values and subscribes to
 * events; OnStop undoes those subscriptions and canvas additions, and OnDispose releases the
 * panel, animators, scene objects and child controllers. A single _touchHook field is shared by
 * the menu and the experience tooltip, and closing either one disposes it.
 */
namespace SOLMETOR.LobbyScreen
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using Core;
    using Evtero;
    using Evtero.Events;
    using Evtero.Ext;
    using Evtero.Scene.V2;
    using SF.Common;
    using SF.Common.Controllers.Infra;
    using SF.Common.Env;
    using SF.Common.UI;
    using SF.Common.Utils;
    using SOLMETOR.Areas.Settings;
    using SOLMETOR.Areas.Share;
    using SOLMETOR.Arena;
    using SOLMETOR.Controllers.Game;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.API.Model.Lobby;
    using BRITEVEX.Shared.API.Model.Lobby.Promotions;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Common.Views.Overlays;
    using BRITEVEX.Shared.Gifts.Model.Sharings;
    using BRITEVEX.Shared.Notifications;
    using BRITEVEX.Shared.Payments.Model;
    using BRITEVEX.Shared.Payments.Service;
    using BRITEVEX.Shared.PersonalOffers.Controller;
    using BRITEVEX.Shared.PersonalOffers.Model;
    using BRITEVEX.Shared.PersonalOffers.Service;
    using BRITEVEX.Shared.Settings;
    using BRITEVEX.Shared.TotalRewardsSocial.Communicator;
    using BRITEVEX.Shared.TotalRewardsSocial.Service;
    using BRITEVEX.Shared.TotalRewardsSocial.UI;
    using BRITEVEX.Shared.Utils;
    using VDS.Areas.LobbyScreen;
    using BRITEVEX.Shared.Loyalty;
    using Evtero.Components;
    using Evtero.Graphics;
    using BRITEVEX.Shared.Analytics;
    using BRITEVEX.Shared.Analytics.EventStreaming.Events;
    using CommandFactory = BRITEVEX.Shared.CommandFactory;
    using ControllerExtensions = BRITEVEX.Shared.ControllerExtensions;
    using SOLMETOR.Areas.LobbyScreen;
    using SOLMETOR.Areas.MachineScreen.Events;
    using SOLMETOR.Areas.PaymentPage;
    using SOLMETOR.Areas.TopPanel.FeatureWidget;
    using SOLMETOR.Areas.Trs;
    using global::UI.Common;

    /// <summary>
    /// The TopPanel property must be assigned before initialization, because OnInitialize uses
    /// _panel at once to set its effect, children and commands.
    /// </summary>
    public class TopPanelController : ControllerBase
    {
        /// <summary>
        /// Factory used to build every child controller and popup controller this class opens.
        /// </summary>
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _overlayFactory;
        private readonly GameSession _gameSession;
        private readonly PersonalOffersService _personalOffersService;
        private readonly IApplicationMarketplace _applicationMarketplace;
        private readonly CommandFactory _commandFactory;
        /// <summary>
        /// Backing field for TopPanel. It is null until someone assigns it from outside, which is
        /// why UpdateInboxMessages checks it before use.
        /// </summary>
        private TopPanel _panel;
        /// <summary>
        /// Drives the experience bar from the panel's frame pulse. It is created in OnInitialize,
        /// seeded in OnStart and disposed in OnDispose.
        /// </summary>
        private ProgressAnimator _experienceAnimator;
        /// <summary>
        /// Interpolates the shown coin count and starts or stops the balance blinking animation
        /// while it runs.
        /// </summary>
        private ProgressAnimator _balanceAnimator;
        private INotificationService _notificationService;
        /// <summary>
        /// True while the hamburger menu is shown. MenuCommand flips it, and HideMenu forces it
        /// back to false.
        /// </summary>
        private bool _menuOpened;
        /// <summary>
        /// Non-null only while a personal offer popup is open. It is set from inside the popup's
        /// setup callback and cleared in a finally block, so a new offer refreshes the open popup
        /// instead of opening a second one.
        /// </summary>
        private BuyPersonalOfferController _activeBuyPersonalOfferController;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly SessionEventAggregator _sessionEventAggregator;
        /// <summary>
        /// Subscription handles. The sharing one is disposed in OnDispose; the app-resumed and
        /// badge ones are disposed in OnStop, because OnStart creates them again on each start.
        /// </summary>
        private IDisposable _facebookSharingWeakSubscribe;
        private IDisposable _appResumedWeakSubscribe;
        private IDisposable _updateNewPPBadgeWeakSubscribe;

        public TopPanel TopPanel
        {
            get { return _panel; }
            set { _panel = value; }
        }

        /// <summary>
        /// Starts with a no-op handler, so invoking it never needs a null check. ShowPromotion
        /// raises it after every promotion refresh.
        /// </summary>
        public event Action ProcessMaxBetKick = () => { };

        /// <summary>
        /// Raised as the very last step of OnStart, once all panel state and subscriptions are in
        /// place.
        /// </summary>
        public event EventHandler OnStartAction = (a, b) => { };

        /// <summary>
        /// Raised as the first step of OnStop, before any handler is removed or the panel leaves
        /// the canvas.
        /// </summary>
        public event EventHandler OnStopAction = (a, b) => { };

        /// <summary>
        /// Only stores its dependencies. Scene objects, commands bound to buttons and child
        /// controllers are created later, in OnInitialize, once the panel has been assigned.
        /// </summary>
        public TopPanelController(ControllerFactory controllerContext, IOverlayFactory overlayFactory, GameSession gameSession,
            PersonalOffersService personalOffersService, IApplicationMarketplace applicationMarketplace,
            CommandFactory commandFactory, INotificationService notificationService, AppEventAggregator appEventAggregator, SessionEventAggregator sessionEventAggregator, UIFactory uiFactory, TrsService trsService, LoyaltyService loyaltyService,
            IOneReward oneReward, RootEventAggregator rootEventAggregator, AppSettings appSettings, Navigator navigator, NavigationStack navigationStack, Game game, FeatureWidget featureWidget, ShareSettings shareSettings,
            InvisibleOverlayFactory invisibleOverlayFactory, PaymentSystem paymentSystem, GamerSettings gamerSettings, TooltipNotificationController tooltipNotificationController, IDeviceInfo deviceInfo, 
            IFullScreen fullScreenService, AuthAliveController authAliveController, HourlyBonusWidgetController hourlyBonusWidgetController)
        {
            _controllerContext = controllerContext;
            _overlayFactory = overlayFactory;
            _gameSession = gameSession;
            _personalOffersService = personalOffersService;
            _applicationMarketplace = applicationMarketplace;
            _commandFactory = commandFactory;
            _notificationService = notificationService;
            _appEventAggregator = appEventAggregator;
            _sessionEventAggregator = sessionEventAggregator;
            _uiFactory = uiFactory;
            _trsService = trsService;
            _loyaltyService = loyaltyService;
            _oneReward = oneReward;
            _rootEventAggregator = rootEventAggregator;
            _appSettings = appSettings;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _game = game;
            _featureWidget = featureWidget;
            _shareSettings = shareSettings;
            _invisibleOverlayFactory = invisibleOverlayFactory;
            _paymentSystem = paymentSystem;
            _gamerSettings = gamerSettings;
            _tooltipNotificationController = tooltipNotificationController;
            _deviceInfo = deviceInfo;
            _fullScreenService = fullScreenService;
            _authAliveController = authAliveController;
            _hourlyBonusWidgetController = hourlyBonusWidgetController;
            // These two commands are resolved once here because several buttons and callbacks
            // reuse them.
            _openInvitePageCommand = _commandFactory.Get<OpenInvitePageCommand>();
            _openPaymentPageCommand = _commandFactory.Get<OpenPaymentPageCommand>();
        }

        /// <summary>
        /// Created in OnInitialize from the game platform and disposed in OnDispose.
        /// </summary>
        private RenderSupport _renderSupport;
        private readonly BRITEVEX.Shared.Common.Views.Overlays.InvisibleOverlayFactory _invisibleOverlayFactory;

        private TrsTooltipController _trsTooltipController;
        /// <summary>
        /// Child of the panel that acts as the canvas for queued tooltip notifications. It is
        /// handed to the notification controller in OnStart.
        /// </summary>
        private SceneObject _roomNotifications;

        protected override void OnInitialize()
        {
            // The panel's vertex-colour effect depends on this render support, so the two share a
            // lifetime.
            _renderSupport = new RenderSupport(_game.Platform);
            _panel.Effect = new VertexColor(_renderSupport);

            _roomSelector = new SceneObject(_game);
            // Given DrawOrder 100 and added under the panel, so notifications are part of the
            // panel's own scene tree.
            _roomNotifications = new SceneObject(_game)
            {
                DrawOrder = 100
            };
            _panel.AddChild(_roomNotifications);

            // Goes through the parameterless overload, so the store opens with the LOBBY_STORE
            // source.
            _panel.BuyCommand = OpenPaymentPage;

            _panel.SaleCommand = OnBuyPersonalOfferClick;

            // Reloads loyalty tiers, then leaves the current screen. If the live controller is a
            // GameController, it returns to the arena through that controller; otherwise it runs
            // BackToLobbyCommand.
            _panel.LobbyCommand = () =>
            {
                _appEventAggregator.UISound.OnNext("spin_click");
                _loyaltyService.ReloadTiers();
                var gameController = _authAliveController.GetAliveController() as GameController;
                if (gameController != null)
                    gameController.BackToArenaAsTrigger();
                else
                    _commandFactory.Get<BackToLobbyCommand>().Execute();
            };

            // Closes the menu with a click sound, lowers lobby volume to 0.2 and pauses the lobby
            // tutorial, then awaits the settings popup. The popup's result can ask for the invite
            // page or the payment page. The tutorial is resumed and volume restored to 1 only
            // after that follow-up page has also finished.
            _panel.SettingsCommand = async () =>
            {
                HideMenu(true);
                _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f); 
                DispatchBubblingEvent(new LobbyTutorialEvent(false));
                var res =
                    await
                        this.CreateAndAddController<SettingsPopupController, SettingsResultType>(_controllerContext, _overlayFactory);
                // A null or non-completed result, for example a cancelled popup, skips both
                // follow-ups and goes straight to restoring the tutorial and volume.
                if (res != null && res.IsCompleted)
                {
                    switch (res.Result)
                    {
                        case SettingsResultType.InvitePopup:
                        {
                            await _openInvitePageCommand.Execute(this);
                            break;
                        }
                        case SettingsResultType.PaymentPpagePopup:
                        {
                            _appEventAggregator.UISound.OnNext("spin_click");
                            // Passes StopToken, so stopping this controller cancels the payment
                            // flow it started.
                            await _openPaymentPageCommand.Execute(this, TransactionSourceType.SETTINGS, StopToken);
                            break;
                        }
                    }
                }

                DispatchBubblingEvent(new LobbyTutorialEvent(true));
                _appEventAggregator.SetLobbySoundVolume.OnNext(1f);
            };

            // Opening the rate page is not awaited, so the tutorial pause and resume events go out
            // back to back.
            _panel.RateusCommand = () =>
            {
                HideMenu(true);
                _applicationMarketplace.OpenRatePage();
                DispatchBubblingEvent(new LobbyTutorialEvent(false));
                DispatchBubblingEvent(new LobbyTutorialEvent(true));
            };

            // Follows the same pattern as Settings: lower volume, pause the tutorial, await the
            // popup, then undo both in reverse order.
            _panel.AboutCommand = async () =>
            {
                HideMenu(true);
                _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);
                DispatchBubblingEvent(new LobbyTutorialEvent(false));
                await this.CreateAndAddController<AboutPopupController, Unit>(_controllerContext, _overlayFactory);
                DispatchBubblingEvent(new LobbyTutorialEvent(true));
                _appEventAggregator.SetLobbySoundVolume.OnNext(1f);
            };


            // Toggles between full screen and windowed based on the service's current mode, then
            // closes the menu.
            _panel.FullscreenCommand = () =>
            {
                if (_fullScreenService.IsFullScreenMode)
                {
                    _fullScreenService.ExitFullScreenMode();
                }
                else
                {
                    _fullScreenService.EnterFullSreenMode();
                }
                HideMenu(true);
            };

            // Resolves the payment command again on each click and, unlike OpenPaymentPage, sends
            // no LobbyTutorialEvent.
            _panel.GetcoinsCommand = async () =>
            {
                HideMenu(true);
                _appEventAggregator.UISound.OnNext("spin_click");
                await _commandFactory.Get<OpenPaymentPageCommand>().Execute(this, TransactionSourceType.LOBBY_STORE, StopToken);
            };

            InitMenu();

            // The tick callback ignores the interpolated value and recomputes the bar from the
            // session's ExperiencePercents.
            _experienceAnimator = new ProgressAnimator(_panel.FramePulse, _gameSession.Experience, v => UpdateExp());

            // Each tick writes the interpolated value through the Balance setter. The two extra
            // callbacks start and stop the blinking while the animation runs.
            _balanceAnimator = new ProgressAnimator(_panel.FramePulse, _gameSession.Balance, v => Balance = v, () => _panel.Modes_BalansBlinkingAnimation_Play(), () => _panel.Modes_BalansBlinkingAnimation_Stop());

            _notificationCommand = _commandFactory.Get<ShowNotificationCommand>();

            // The handler receives the controller as o instead of capturing this, and the
            // subscription lives until OnDispose.
            _facebookSharingWeakSubscribe = _sessionEventAggregator.FacebookSharing.WeakSubscribe(this, (o, e) => o.OnShare(e));

            _openTrsWidgetCommand = _commandFactory.Get<OpenTrsWidgetCommand>();

            // A single tooltip instance is shared by the panel, the feature widget and the piggy
            // and Trs tooltip controllers, so their updates all land on the same view.
            _tooltip = _uiFactory.CreateAndInitialize<Tooltip>();
            _panel.SetTooltip(_tooltip);
            _featureWidget.Initialization(_tooltip);
            _featureWidget.Start();

            // The piggy controller gets both the panel and the shared tooltip before it is built
            // and attached as a child.
            _piggyTopController = _controllerContext.CreateEx<PiggyTopPanelController>().Set(c =>
            {
                c.TopPanel = TopPanel;
                c.Tooltip = _tooltip;
            }).Build();
            AddController(_piggyTopController);

            // The Trs tooltip controller's OpenTrsWidget is appended to the panel's TrsCommand.
            // OnDispose clears TrsCommand before removing this controller.
            _trsTooltipController = _controllerContext.CreateEx<TrsTooltipController>().Set(c =>
            {
                c.Tooltip = _tooltip;
                _panel.TrsCommand += c.OpenTrsWidget;
            }).Build();
            AddController(_trsTooltipController);


            // The room selector receives only the panel here. Its canvas and view context are
            // supplied in OnStart.
            RoomSelectorController = _controllerContext.CreateEx<RoomSelectorController>()
                .Set(c => { c.TopPanel = TopPanel; })
                .Build();

            AddController(RoomSelectorController);
        }

        /// <summary>
        /// Equivalent to passing null, which makes the source LOBBY_STORE.
        /// </summary>
        public void OpenPaymentPage()
        {
            OpenPaymentPage(null);
        }

        /// <summary>
        /// Pauses the lobby tutorial and plays a click, then opens the store with the given source.
        /// A null type falls back to LOBBY_STORE, so OpenPaymentPage(null) and OpenPaymentPage()
        /// behave the same. Because it is async void, callers cannot await it.
        /// </summary>
        public async void OpenPaymentPage(TransactionSourceType? type)
        {
            DispatchBubblingEvent(new LobbyTutorialEvent(false));
            _appEventAggregator.UISound.OnNext("spin_click");
            var source = type ?? TransactionSourceType.LOBBY_STORE;
            await _openPaymentPageCommand.Execute(this, source, StopToken);
        }

        /// <summary>
        /// HideTooltipEvent is consumed here by returning true, after the experience tooltip and
        /// its touch hook are closed. Every other event goes to the base handler.
        /// </summary>
        protected override bool HandleEvent(global::Core.Controllers.Infra.Events.IEvent e)
        {
            if (e is HideTooltipEvent)
            {
                HidePromotionTooltip();
                return true;
            }

            return base.HandleEvent(e);
        }

        public RoomSelectorController RoomSelectorController { get; set; }

        /// <summary>
        /// Subscribed in UpdateSaleBadge. The sale badge simply mirrors the payment system's
        /// HasDiscount flag.
        /// </summary>
        private void OnPaymentPageUpdated()
        {
            if (_paymentSystem.HasDiscount)
                _panel.Modes_SaleBadge_ShowSaleBadge();
            else
                _panel.Modes_SaleBadge_HideSaleBadge();
        }

        /// <summary>
        /// Queues a sharing notification with the tooltip notification controller. The token source
        /// lets the queue cancel the display, and the cleanup callback disposes both the
        /// notification and the token source once the queue is done with them.
        /// </summary>
        private void OnShare(SharingBase e)
        {
            var n = _uiFactory.CreateAndInitialize<Notification>();
            n.DataModel.Share = ShareNotificationMessage.Notification(e);
            var cts = new CancellationTokenSource();
            _tooltipNotificationController.Enqueue(() => _notificationCommand.Execute(_tooltipNotificationController, n, cts.Token),
                NotificationType.Sharing, cts, () =>
                                              {
                                                  n.Dispose();
                                                  cts.Dispose();
                                              });
        }

        private void OnBuyPersonalOfferClick()
        {
            ShowPersonalOffer(true);
        }

        /// <summary>
        /// Uses whatever offer the service currently holds as active. The bool decides whether an
        /// offer already shown may open again; the button passes true.
        /// </summary>
        internal async void ShowPersonalOffer(bool force)
        {
            await ShowPersonalOffer(_personalOffersService.ActiveOffer, force);
        }


        /// <summary>
        /// The panel timer shows the offer's end time only while purchases remain. For example,
        /// maxTransactionNumber 3 with currentTransactionCount 3 leaves 0, so DateTime.MinValue is
        /// shown. Any open popup is refreshed, and then the offer is shown with force set.
        /// </summary>
        private Task OnPersonalOffersServiceActiveOfferChanged(PersonalOffer personalOffer)
        {
            _panel.UpdatePersonalOfferState(personalOffer != null && personalOffer.Offer.maxTransactionNumber - personalOffer.GameOffer.currentTransactionCount > 0 ? personalOffer.EndTime : DateTime.MinValue);

            if (_activeBuyPersonalOfferController != null)
            {
                _activeBuyPersonalOfferController.RefreshOffer(personalOffer);
            }

            return ShowPersonalOffer(personalOffer, true); 
        }

        /// <summary>
        /// Created just before a personal offer popup opens and completed when it closes, so other
        /// code can wait for the popup.
        /// </summary>
        private TaskCompletionSource<Unit> _personalOfferTask;
        
        /// <summary>
        /// Returns an already completed task when no popup is pending. Otherwise the returned task
        /// finishes when the current popup closes.
        /// </summary>
        public Task<Unit> GetPersonalOfferTask()
        {
            if (_personalOfferTask == null || _personalOfferTask.Task.IsCompleted)
                return Task.FromResult(Unit.Nothing);
            return _personalOfferTask.Task;
        }

        /// <summary>
        /// Opens the personal offer popup unless a guard stops it. The guards are: no offer, or an
        /// offer ending within one second (an EndTime of now plus 0.5 s returns at once); a popup
        /// already open, which only gets refreshed; or, without force, an offer already marked
        /// Shown.
        /// </summary>
        private async Task ShowPersonalOffer(PersonalOffer personalOffer, bool force)
        {
            if (personalOffer == null || personalOffer.EndTime < DateTime.Now.AddSeconds(1))
                return;

            if (_activeBuyPersonalOfferController != null)
            {
                _activeBuyPersonalOfferController.RefreshOffer(personalOffer);
                return;
            }

            if (!force && personalOffer.Shown)
            {
                return;
            }

            try
            {
                // Switches to the game view context only while the controller is not stopping;
                // after cancellation the popup is created from the current context.
                if (!StopToken.IsCancellationRequested)
                    await SwitchContext.To(ViewContext.View.Game);

                _personalOfferTask = new TaskCompletionSource<Unit>();

                // The setup callback records the controller as active and marks the offer Shown
                // before the popup appears, so later non-forced calls skip it.
                var res = await this.CreateAndAddController<BuyPersonalOfferController, double>(_controllerContext,
                    _overlayFactory,
                    c =>
                    {
                        _activeBuyPersonalOfferController = c;
                        c.PersonalOffer = personalOffer;
                        personalOffer.Shown = true;

                        c.PopupLocation = ApplicationState.lobby;

                    });

                // Releases anyone waiting in GetPersonalOfferTask as soon as the popup returns,
                // before its result is applied.
                _personalOfferTask.TrySetResult(Unit.Nothing);

                // A completed, positive result is added to the session balance; zero or a
                // cancelled popup leaves the balance unchanged.
                if (res != null && res.IsCompleted && res.Result > 0)
                {
                    _gameSession.Balance += res.Result;
                }
            }
            finally
            {
                // Cleared even on failure or cancellation, so the next offer can open a fresh
                // popup.
                _activeBuyPersonalOfferController = null;
            }
        }

        /// <summary>
        /// Rebuilds the tooltip's right-hand labels in the fixed order DoubleXp, LevelBuzz,
        /// MaxBetKick. Max bet kick is offered only when its feature and promotion are on and the
        /// xp promotion is off. For example, with xp and LEVEL_BLAST both on, the list is DoubleXp
        /// and LevelBuzz, the tooltip's Trs panel is hidden and max bet kick is not enabled.
        /// </summary>
        public void ShowPromotion()
        {
            var types = new List<TooltipRightLabelState>();

            if (_gameSession.Promotions.IsEnabled(GamePromotion.xp))
            {
                var data = _gameSession.Promotions.GetData<MultiplyXpData>(GamePromotion.xp);
                data.IsNewMultiplierXp = _gameSession.IsFeatureEnabled(GameFeature.multiplier_xp_enabled_5_5);
                // The tooltip member's name doubles as the scene object id searched for in the
                // panel.
                SetText(nameof(_tooltip.DoubleText), data.Label);
                _tooltip.SetMultiplyXpData(data);
            }

            if (_gameSession.Promotions.IsEnabled(GamePromotion.xp) &&
                _gameSession.Promotions.IsEnabled(GamePromotion.smallMachines, "LEVEL_BLAST"))
            {
                _tooltip.DataModel.TrsPanelVisibility = false;
            }

            if (_gameSession.Promotions.IsEnabled(GamePromotion.xp))
            {
                types.Add(TooltipRightLabelState.DoubleXp);
            }

            if (_gameSession.Promotions.IsEnabled(GamePromotion.smallMachines, "LEVEL_BLAST"))
            {
                var levelBlast = _gameSession.Promotions.Get(GamePromotion.smallMachines).data as LevelBlastData;
                if (levelBlast != null)
                {
                    // The multiplier text is set only when the promotion data is LevelBlastData,
                    // but the LevelBuzz label is added either way.
                    _tooltip.DataModel.Multiplier = levelBlast.multiplier.ToString();
                }
                types.Add(TooltipRightLabelState.LevelBuzz);
            }

            var enableMaxBetKick = _gameSession.IsFeatureEnabled(GameFeature.maxBetkick)
                                   && _gameSession.Promotions.IsEnabled(GamePromotion.maxBetKick) &&
                                   !_gameSession.Promotions.IsEnabled(GamePromotion.xp);

            if (enableMaxBetKick)
            {
                types.Add(TooltipRightLabelState.MaxBetKick);
            }

            _tooltip.SetPromotions(types);

            if (enableMaxBetKick)
            {
                // Turns on max bet kick mode without queuing its tooltip.
                EnableMaxBetKick(false);
            }

            // Raised on every call, whether or not max bet kick was enabled.
            ProcessMaxBetKick?.Invoke();
        }


        #region Max bet kick

        /// <summary>
        /// Returns early if the mode is already on. Otherwise it switches the mode, redraws the
        /// experience bar for it and, unless told not to, arms the tooltip for the next max bet
        /// kick.
        /// </summary>
        public void EnableMaxBetKick(bool shouldShowTooltip = true)
        {
            if (_panel.MaxBetKickMode) return;
            _panel.MaxBetKickMode = true;
            UpdateExp();
            if (shouldShowTooltip) _tooltip.ShowTooltipOnNextMaxBetKick();
        }

        /// <summary>
        /// Mirrors EnableMaxBetKick: it does nothing if the mode is already off.
        /// </summary>
        public void DisableMaxBetKick(bool shouldShowTooltip = true)
        {
            if (!_panel.MaxBetKickMode) return;
            _panel.MaxBetKickMode = false;
            UpdateExp();
            if (shouldShowTooltip) _tooltip.ShowTooltipOnNextMaxBetKick();
        }

        #endregion

        /// <summary>
        /// Looks the text renderer up by id in the panel tree; an id that is not found is ignored.
        /// </summary>
        private void SetText(string sceneObject, string text)
        {
            var line = _panel.FindById<TextRendererSceneObject>(sceneObject);
            if (line != null)
                line.EditedLine.Text = text;
        }

        /// <summary>
        /// Any promotion change rebuilds all tooltip labels and the max bet kick state from
        /// scratch.
        /// </summary>
        private void OnPromotionsChanged()
        {
            ShowPromotion();
        }

        /// <summary>
        /// The menu button toggles the menu. Opening adds a TouchHook over the menu whose
        /// cancellation calls HideMenu; closing disposes the hook. _menuOpened is flipped after
        /// either branch has run.
        /// </summary>
        private void InitMenu()
        {
            _menuOpened = false;
            _panel.MenuCommand = () =>
            {
                _appEventAggregator.UISound.OnNext("spin_click");
                if (_menuOpened)
                {
                    _panel.Modes_Menu_HideMenu();
                    DisposeTouchHook();
                }
                else
                {
                    _panel.Modes_Menu_ShowMenu();
                    // The full-screen menu variant is applied on top of the normal show, only when
                    // the service reports full screen is available.
                    if (_fullScreenService.IsFullScreenEnabled)
                    {
                        _panel.Modes_Menu_ShowMenuFullScreen();
                    }
                    _touchHook = new TouchHook("Menu", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment, _panel.Menu);
                    _touchHook.Canceled += () => HideMenu();
                    _touchHook.Add();
                }
                _menuOpened = !_menuOpened;
            };
            // Reads the current sound state before binding the command, so the button starts in
            // the right pose.
            UpdateSoundButton();
            _panel.SoundCommand = () =>
            {
                // After toggling, the state is read back from GetSoundCommand rather than inverted
                // locally.
                _commandFactory.Get<SwitchSoundCommand>().Execute();
                UpdateSoundButton();
            };
        }

        private void UpdateSoundButton()
        {
            if (_commandFactory.Get<GetSoundCommand>().Execute())
            {
                _panel.Modes_Menu_SoundBtn_UpOn();
            }
            else
            {
                _panel.Modes_Menu_SoundBtn_UpOff();
            }
        }

        /// <summary>
        /// Write-only; setting it pushes the percentage straight to the panel's progress bar.
        /// </summary>
        private float ExpPercents
        {
            set { _panel.SetProgressBarPercent(value); }
        }

        private void UpdateExp()
        {
            ExpPercents = _gameSession.ExperiencePercents;
        }

        /// <summary>
        /// Write-only; formats the value with comma separators into the panel's Coins field.
        /// </summary>
        private double Balance
        {
            set { _panel.DataModel.Coins = value.ToCommaSeparatedString(); }
        }

        private const double FractionalPartRequired = 10000d;

        /// <summary>
        /// Animates experience over 1250 and refreshes the bar and tooltip. When the remaining
        /// delta is zero or less, the tooltip shows 0 and the level shown is one above
        /// UserInfo.level. For example, at level 7 with next_level_experience 5000 and experience
        /// 5000, the delta is 0 and "8" is displayed.
        /// </summary>
        private void GameSessionOnExperienceChanged()
        {
            _experienceAnimator.Animate(_gameSession.Experience, 1250);

            UpdateExp();

            _tooltip.DataModel.Experience = _gameSession.Experience.ToCommaSeparatedString();

            var expDelta = GetExpDelta();
            _tooltip.DataModel.ExperienceDelta = (expDelta <= 0 ? 0 : GetExpDelta()).ToCommaSeparatedString();

            _panel.DataModel.Level = (_gameSession.UserInfo.level + (expDelta <= 0 ? 1 : 0)).ToString();

            _panel.StartBlinkAnimation();
        }

        /// <summary>
        /// Remaining experience to the next level. It is negative once experience passes
        /// next_level_experience.
        /// </summary>
        public double GetExpDelta()
        {
            return _gameSession.UserInfo.next_level_experience - _gameSession.Experience;
        }

        /// <summary>
        /// Animates from the animator's last value to the new session balance.
        /// </summary>
        private void GameSessionOnBalanceChanged()
        {
            _balanceAnimator.Animate(_gameSession.Balance, 1250);
        }

        /// <summary>
        /// Adds the room selector to the canvas before the panel, and gives the child controllers
        /// their canvas and view context before any values are shown.
        /// </summary>
        protected override void OnStart()
        {
            Canvas.AddChild(_roomSelector);
            Canvas.AddChild(_panel);

            _tooltipNotificationController.SetCanvas(_roomNotifications);
            _tooltipNotificationController.SetViewContext(ViewContext);

            RoomSelectorController.SetCanvas(_roomSelector);
            RoomSelectorController.SetViewContext(ViewContext);

            _piggyTopController.SetViewContext(ViewContext);

            _trsTooltipController.SetViewContext(ViewContext);

            // Subscribes to payment page updates and starts fetching the page in the background;
            // OnStart does not wait for it.
            UpdateSaleBadge();

            UpdateExp();
            ShowPromotion();
            // The balance is written directly here. The animators' LastValue is then seeded, so
            // the first change event animates from the current numbers instead of from older ones.
            Balance = _gameSession.Balance;

            _experienceAnimator.LastValue = _gameSession.Experience;
            _balanceAnimator.LastValue = _gameSession.Balance;

            _panel.DataModel.Level = _gameSession.UserInfo.level.ToString();

            // The bonus flag is read once here, and later changes arrive through BonusReady.
            _hourlyBonusWidgetController.BonusReady += OnBonusReady;
            _panel.IsBonusReady = _hourlyBonusWidgetController.IsBonusReady;

            // Resets the tooltip toggle state and makes both experience bars open the experience
            // tooltip when touched.
            _infoVisible = false;
            _panel.ExpProgressBar.IsTouchable = true;
            _panel.ExpProgressBar2.IsTouchable = true;
            _panel.ExpProgressBar.TouchEvent += OnProgressBarTouch;
            _panel.ExpProgressBar2.TouchEvent += OnProgressBarTouch;

            _personalOffersService.ActiveOfferChanged += OnPersonalOffersServiceActiveOfferChanged;

            var activeOffer = _personalOffersService.ActiveOffer;

            // Only null is checked here, whereas the change handler also requires remaining
            // purchases before showing the end time.
            _panel.UpdatePersonalOfferState(activeOffer != null? activeOffer.EndTime : DateTime.MinValue);

            _panel.MessagesCount = _notificationService.UnreadMessages;

            _gameSession.ExperienceChanged += GameSessionOnExperienceChanged;
            _gameSession.BalanceChanged += GameSessionOnBalanceChanged;
            _gameSession.PromotionsChanged += OnPromotionsChanged;

            // After the app resumes, the unread inbox count is re-read from the notification
            // service.
            _appResumedWeakSubscribe = _rootEventAggregator.AppResumed.WeakSubscribe(this, async (o, v) => await o.UpdateInboxMessages());

            // The new payment page badge is shown only when the event carries true and the feature
            // is enabled. The choice is also stored in gamer settings as PaymentPageChanged.
            _updateNewPPBadgeWeakSubscribe = _sessionEventAggregator.UpdateNewPPBadge.WeakSubscribe(this, (o, v) =>{
                if (v && _gameSession.IsFeatureEnabled(GameFeature.new_payment_page))
                {
                    _gamerSettings.PaymentPageChanged = true;
                    _panel.Modes_BuyBtn_NewPPBage_Show();
                }
                else
                {
                    _gamerSettings.PaymentPageChanged = false;
                    _panel.Modes_BuyBtn_NewPPBage_Hide();
                }
            });

            _notificationService.UnreadMessagesChanged += GalmeriaUpdateMessagesCount;

            _loyaltyService.StatusChanged += LoyaltyServiceOnStatusChanged;
            _loyaltyService.Updated += LoyaltyServiceOnUpdated;

            // Applies the current loyalty and Trs state to the Trs button, the tooltip and the
            // coin boost badge before the start event is raised.
            SetStatus();

            OnStartAction(this, EventArgs.Empty);
        }

        public async Task ShowMachinesTutorial()
        {
            await RoomSelectorController.HandleTutorial();
        }

        /// <summary>
        /// Requests the poker_4_4 payment page with no parameters, cancelled by StopToken. Only a
        /// non-null page is stored in gamer settings; the sale badge itself updates through
        /// OnPaymentPageUpdated.
        /// </summary>
        private async void UpdateSaleBadge()
        {
            _paymentSystem.PaymentPageUpdated += OnPaymentPageUpdated;

            var pp = await _paymentSystem.UpdatePaymentPage<string>(PaymentPageType.poker_4_4, new KeyValuePair<string, string>[0], ViewContext, StopToken);
            if (pp != null)
            {
                _gamerSettings.PaymentPage = pp;
            }
        }

        /// <summary>
        /// Only plain TouchEvent instances are handled. A touch while the tooltip is open closes
        /// it; otherwise the tooltip is filled with experience, remaining delta, next level target,
        /// next reward and max bet, and then shown.
        /// </summary>
        private void OnProgressBarTouch(SceneObject o, AbstractTouchEvent touch)
        {
            if (!(touch is TouchEvent)) return;

            if (_infoVisible)
            {
                HidePromotionTooltip();
                return;
            }

            _tooltip.DataModel.Experience = _gameSession.Experience.ToCommaSeparatedString();
            _tooltip.DataModel.ExperienceDelta = GetExpDelta().ToCommaSeparatedString();
            _tooltip.DataModel.ExperienceToLevel = _gameSession.UserInfo.next_level_experience.ToCommaSeparatedString();
            _tooltip.DataModel.NextReward = CalculateNextReward().ToCommaSeparatedString();
            _tooltip.DataModel.MaxBet = _gameSession.UserInfo.max_bet.ToCommaSeparatedString();
            ShowPanel();
            _infoVisible = true;
        }

        /// <summary>
        /// Can be called whether or not the menu is open. It always hides the menu, resets the flag
        /// and disposes any touch hook.
        /// </summary>
        public void HideMenu(bool withSound = false)
        {
            if (withSound)
            {
                _appEventAggregator.UISound.OnNext("spin_click");
            }

            _panel.Modes_Menu_HideMenu();
            _menuOpened = false;

            DisposeTouchHook();
        }

        /// <summary>
        /// Also disposes the shared touch hook, which may be the one the menu created.
        /// </summary>
        private void HidePromotionTooltip()
        {
            _tooltip.Modes_InfoContainer_Info_HidePanel();
            _infoVisible = false;

            DisposeTouchHook();
        }

        /// <summary>
        /// The passed count is ignored, and the value is re-read from the service on the panel's
        /// game context.
        /// </summary>
        private async void GalmeriaUpdateMessagesCount(int count)
        {
            await UpdateInboxMessages();
        }

        /// <summary>
        /// Does nothing before a panel is assigned. Otherwise it switches to the panel's game
        /// context before writing MessagesCount.
        /// </summary>
        private async Task UpdateInboxMessages()
        {
            if (_panel == null)
                return;
            await SwitchContext.To(_panel.Game);
            _panel.MessagesCount = _notificationService.UnreadMessages;
        }

        /// <summary>
        /// Pauses the lobby tutorial while the Trs widget command runs and resumes it when the
        /// command completes.
        /// </summary>
        internal async void OpenTrsWidget(string popupParameter, IViewContext viewContext = null)
        {
            DispatchBubblingEvent(new LobbyTutorialEvent(false));
            _appEventAggregator.UISound.OnNext("spin_click");
            await _openTrsWidgetCommand.Execute(this, popupParameter, viewContext);
            DispatchBubblingEvent(new LobbyTutorialEvent(true));
        }

        /// <summary>
        /// Starts the piggy bank purchase flow with the EMPTY_PIGGY_BANK source.
        /// </summary>
        public async void ShowPiggy(bool useLockedContext = true)
        {
            await _piggyTopController.ProcessBuyPiggyBank(false, TransactionSourceType.EMPTY_PIGGY_BANK, useLockedContext);
        }
   
        private void LoyaltyServiceOnUpdated()
        {
            SetStatus();
        }

        /// <summary>
        /// Re-applies the status and refreshes the piggy bank only when the status actually
        /// changed. It then opens the Trs widget with an empty parameter, asks for gifts info to
        /// update and reloads the user's offers.
        /// </summary>
        private async void LoyaltyServiceOnStatusChanged(LoyaltyStatus oldStatus, LoyaltyStatus newStatus)
        {
            SetStatus();

            if (oldStatus != newStatus)
            {
                _piggyTopController.RefreshPiggyBank();
            }

            OpenTrsWidget("");

            _appEventAggregator.UpdateGiftsInfo.OnNext(Unit.Nothing);

            await _personalOffersService.ReloadUserOffersAsync();
        }

        /// <summary>
        /// With Trs and loyalty enabled, boosted means any STATUS_BOOST promotion. Coins count as
        /// boosted for STATUS_BOOST, for BENEFIT_BOOST on "Coin Packages", or for SP_MULTIPLIER on
        /// PURCHASE or PURCHASE_LVLUP. For example, a lone SP_MULTIPLIER PURCHASE gives
        /// coinsBoosted true and boosted false. When disabled, the button stays up only during
        /// loyalty or Trs maintenance and is otherwise disabled.
        /// </summary>
        public void SetStatus()
        {
            if (_trsService.IsTrsAndLoyaltyEnabled)
            {
                bool boosted = false;
                bool coinsBoosted = false;

                if (_trsService.Promotions != null)
                {
                    boosted = _trsService.Promotions.Exists(promo => promo.type == "STATUS_BOOST");
                    coinsBoosted = _trsService.Promotions.Exists(promo => (promo.type == "STATUS_BOOST" || (promo.type == "BENEFIT_BOOST" && promo.description == "Coin Packages") || (promo.type == "SP_MULTIPLIER" && (promo.description == "PURCHASE" || promo.description == "PURCHASE_LVLUP"))));
                }
                TopPanel.Modes_TRSBtn_Up();

                // Any exception while posting the status events is dropped, so the boosted label
                // and coin badge below still update.
                try
                {
                    TopPanel.TopTrsMode.PostTrsEvent(new ParamEvent<string>(_loyaltyService.SocialStatus.ToSolmetorState()));
                    _tooltip.TrsMode.PostTrsEvent(new ParamEvent<string>(_loyaltyService.SocialStatus.ToSolmetorState()));
                }
                catch
                {
                }

                _tooltip.BoostedLabel.PostStateMachineEvent(boosted ? "boosted" : "no_boosted");
                TopPanel.UpdateBuyCoinsBoosted(coinsBoosted);
            }
            else
            {
                _tooltip.BoostedLabel.PostStateMachineEvent("no_boosted");
                TopPanel.UpdateBuyCoinsBoosted(false);
                if (_loyaltyService.IsMaintenance || _trsService.IsMaintenance)
                {
                    TopPanel.Modes_TRSBtn_Up();
                }
                else
                {
                    TopPanel.Modes_TRSBtn_Dis();
                }
            }
        }

        private int CalculateNextReward()
        {
            var nextReward = _gameSession.UserInfo.next_level_reward;
            if (_gameSession.Promotions.IsEnabled(GamePromotion.smallMachines, "LEVEL_BLAST") &&
                _gameSession.Promotions.Get(GamePromotion.smallMachines).IsLevelBlastCondition(_gameSession.UserInfo.level + 1))
            {
                return nextReward;
            }

            return nextReward;
        }

        /// <summary>
        /// Picks one of four tooltip layouts: xp with level blast, xp only, level blast only, or
        /// the plain panel. It then registers a touch hook, with no scene object, whose
        /// cancellation hides the tooltip.
        /// </summary>
        private void ShowPanel()
        {
            if (_gameSession.Promotions.IsEnabled(GamePromotion.xp))
            {
                var xp = _gameSession.Promotions.GetData<MultiplyXpData>(GamePromotion.xp);
                xp.IsNewMultiplierXp = _gameSession.IsFeatureEnabled(GameFeature.multiplier_xp_enabled_5_5);
                // The panel's MultiplierXpText member name is used as the lookup id, and the xp
                // promotion's description is written into it.
                SetText(nameof(_panel.MultiplierXpText), xp.Description);
            }

            if (_gameSession.Promotions.IsEnabled(GamePromotion.xp) &&
                _gameSession.Promotions.IsEnabled(GamePromotion.smallMachines, "LEVEL_BLAST"))
            {
                _tooltip.Modes_InfoContainer_Info_X10thLevelDoubleXp();
                SetLevelBlastTooltipData();
            }
            else if (_gameSession.Promotions.IsEnabled(GamePromotion.xp))
                _tooltip.Modes_InfoContainer_Info_DoubleXp();

            else if (_gameSession.Promotions.IsEnabled(GamePromotion.smallMachines, "LEVEL_BLAST"))
            {
                _tooltip.Modes_InfoContainer_Info_X10thLevel();
                SetLevelBlastTooltipData();
            }

            else
                _tooltip.Modes_InfoContainer_Info_ShowPanel();

            _touchHook = new TouchHook("PromotionTooltip", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment);
            _touchHook.Canceled += HidePromotionTooltip;
            _touchHook.Add();
        }

        /// <summary>
        /// Fills the multiplier and the level text only when the promotion data really is
        /// LevelBlastData.
        /// </summary>
        private void SetLevelBlastTooltipData()
        {
            var levelBlast = _gameSession.Promotions.Get(GamePromotion.smallMachines).data as LevelBlastData;
            if (levelBlast != null)
            {
                _tooltip.DataModel.Multiplier = levelBlast.multiplier.ToString();
                _tooltip.DataModel.LevelEndChar = levelBlast.level.ToString();
            }
        }

        private void OnBonusReady(bool flag)
        {
            _panel.IsBonusReady = flag;
        }


        #region Lobby mode visibility

        /// <summary>
        /// Switches the lobby button between its up and disabled modes.
        /// </summary>
        public void SetBackToLobbyButtonActive(bool visible)
        {
            if (visible)
            {
                TopPanel.Modes_LobbyBtn_Up();
            }
            else
            {
                TopPanel.Modes_LobbyBtn_Dis();
            }
        }

        #endregion

        protected override void OnStop()
        {
            OnStopAction(this, EventArgs.Empty);

            // Removes every handler added in OnStart and in UpdateSaleBadge, so a later OnStart
            // can add them again without duplicates.
            _paymentSystem.PaymentPageUpdated -= OnPaymentPageUpdated;
            _panel.ExpProgressBar2.TouchEvent -= OnProgressBarTouch;
            _panel.ExpProgressBar.TouchEvent -= OnProgressBarTouch;

            _hourlyBonusWidgetController.BonusReady -= OnBonusReady;
            _appResumedWeakSubscribe?.Dispose();

            _updateNewPPBadgeWeakSubscribe?.Dispose();

            Canvas.RemoveChild(_roomSelector);
            Canvas.RemoveChild(_panel);

            _gameSession.ExperienceChanged -= GameSessionOnExperienceChanged;
            _gameSession.BalanceChanged -= GameSessionOnBalanceChanged;
            _gameSession.PromotionsChanged -= OnPromotionsChanged;
            _personalOffersService.ActiveOfferChanged -= OnPersonalOffersServiceActiveOfferChanged;


            _notificationService.UnreadMessagesChanged -= GalmeriaUpdateMessagesCount;
            _loyaltyService.StatusChanged -= LoyaltyServiceOnStatusChanged;
            _loyaltyService.Updated -= LoyaltyServiceOnUpdated;

            // Clears the tooltip's promotion labels; ShowPromotion refills them on the next start.
            _tooltip.SetPromotions(null);
        }

        /// <summary>
        /// Safe to call repeatedly, because the field is nulled after the hook is disposed.
        /// </summary>
        private void DisposeTouchHook()
        {
            if (_touchHook != null)
            {
                _touchHook.Dispose();
                _touchHook = null;
            }
        }

        /// <summary>
        /// Releases what OnInitialize created. The tooltip is detached before the panel is
        /// disposed, and the panel's TrsCommand is cleared before the Trs tooltip controller is
        /// removed.
        /// </summary>
        protected override void OnDispose()
        {
            DisposeTouchHook();
            _roomSelector?.Dispose();

            RemoveController(RoomSelectorController);
            RoomSelectorController = null;

            _featureWidget.Dispose();

            _facebookSharingWeakSubscribe?.Dispose();
            _renderSupport.Dispose();
            _panel.DisableMaxKickBetTooltip();
            _panel.RemoveChild(_tooltip);
            _panel.Dispose();
            if (_balanceAnimator != null)
            {
                _balanceAnimator.Dispose();
                _balanceAnimator = null;
            }
            if (_experienceAnimator != null)
            {
                _experienceAnimator.Dispose();
                _experienceAnimator = null;
            }

            RemoveController(_piggyTopController);

            _panel.TrsCommand = null;

            RemoveController(_trsTooltipController);
        }

        public Task<bool> ShowTrsInfo()
        {
            return _trsTooltipController.ShowTrsInfo();
        }

        /// <summary>
        /// Waits 200 ms first. A cancellation during that wait is swallowed, so the popup is still
        /// requested after the controller stops.
        /// </summary>
        public async void ShowBuyNextTierPopup(bool useLockedContext = true)
        {
            try
            {
                await Task.Delay(200, StopToken);
            }
            catch (OperationCanceledException)
            {
            }

            await _trsTooltipController.ShowBuyNextTierPopup(useLockedContext);
        }

        /// <summary>
        /// Delegates to the piggy bank controller created in OnInitialize.
        /// </summary>
        public void ShowTooltipOnReturnToLobby()
        {
            _piggyTopController.ShowTooltipOnReturnToLobby();
        }

        public Task<bool> ProcessPiggyInfo()
        {
            return _piggyTopController.ShowXMore();
        }

        /// <summary>
        /// Built in OnInitialize and removed in OnDispose; several public methods delegate to it.
        /// </summary>
        private PiggyTopPanelController _piggyTopController;

        /// <summary>
        /// The shared tooltip created in OnInitialize and detached from the panel in OnDispose.
        /// </summary>
        private Tooltip _tooltip;

        private FeatureWidget _featureWidget;

        /// <summary>
        /// Holds at most one touch hook, for either the menu or the experience tooltip.
        /// </summary>
        private TouchHook _touchHook;

        /// <summary>
        /// Scene object created in OnInitialize, added to the canvas in OnStart and given to the
        /// room selector controller as its canvas.
        /// </summary>
        private SceneObject _roomSelector;

        /// <summary>
        /// Passes the given wait function straight to the panel.
        /// </summary>
        public void SetSyncAnimationTask(Func<string, CancellationToken, Task> waitForObjectEvent)
        {
            _panel.SetSyncAnimationTask(waitForObjectEvent);
        }

        private OpenInvitePageCommand _openInvitePageCommand;

        private OpenPaymentPageCommand _openPaymentPageCommand;
        private readonly IFullScreen _fullScreenService;
        private readonly AuthAliveController _authAliveController;
        private bool _infoVisible;

        private readonly ShareSettings _shareSettings;
        private readonly UIFactory _uiFactory;
        private readonly TrsService _trsService;
        private readonly LoyaltyService _loyaltyService;
        private readonly IOneReward _oneReward;
        private readonly RootEventAggregator _rootEventAggregator;
        private readonly AppSettings _appSettings;
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly Game _game;
        private readonly PaymentSystem _paymentSystem;
        private readonly GamerSettings _gamerSettings;
        private readonly TooltipNotificationController _tooltipNotificationController;
        private readonly IDeviceInfo _deviceInfo;
        private readonly HourlyBonusWidgetController _hourlyBonusWidgetController;
        private Areas.Share.ShowNotificationCommand _notificationCommand;
        private OpenTrsWidgetCommand _openTrsWidgetCommand;
    }
}
