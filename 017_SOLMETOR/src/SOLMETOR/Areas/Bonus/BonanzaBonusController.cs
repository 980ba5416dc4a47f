/*
 * Runs the Bonanza Bonus wheel as a controller that finishes with the amount of chips collected.
 * OnStart drives one linear flow inside an overlay: fetch wheel segments, wait for the start tap,
 * spin on the server, wait for the collect tap, collect on the server, then share, offer the
 * golden spin, refresh the bonus and report the amount. The UI callbacks HanldeStartSpin and
 * HandleCollect hand their server results back to OnStart through TaskCompletionSource objects, so
 * OnStart simply awaits each step. The house and friends info panels share the cancellation source
 * and flag fields so that only one panel cycle runs at a time.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Areas.EarthQuake;
using SOLMETOR.Areas.Social;
using Communicator.Core;
using Core;
using Ext.MegaBonus;
using Evtero;
using Evtero.Components;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Utils;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.Utils;
using Core.Utils;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Controller;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using BRITEVEX.Shared.TrsPromo;
using UI.Common;

namespace SOLMETOR.Areas.Bonus
{
    /// <summary>
    /// Every exit from OnStart calls Complete with bonusAmount, so the result is 0 unless a collect
    /// succeeded, and then it is the server's bonusValue.
    /// </summary>
    public class BonanzaBonusController : ControllerWithResultBase<double>
    {
        private readonly GameSession _gameSession;
        private readonly IMegaBonusApi _bonusApi;
        private readonly BonusApi _sBonusApi;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly UIFactory _uiFactory;
        private readonly InvisibleOverlayFactory _overlayFactory;
        private readonly LoyaltyService _loyaltyService;
        private readonly TrsService _trsService;
        private readonly ISocialNetwork _socialNetwork;
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly ShareSettings _shareSettings;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly ControllerFactory _controllerFactory;
        private readonly SF.Common.EventStreaming.IEventStreaming _eventStreaming;

        /// <summary>
        /// Cancels the 2 second hold of an open info panel. ReinitCancellation replaces it after
        /// cancelling, and while it is cancelled but not yet replaced, all info clicks and touches
        /// are ignored.
        /// </summary>
        private CancellationTokenSource _infoPanelAnimCancellation = new CancellationTokenSource();
        /// <summary>
        /// True while the house bonus panel cycle is running, so a repeat click does not start a
        /// second cycle.
        /// </summary>
        private bool _housebonusInfo;
        /// <summary>
        /// True while the friends bonus panel cycle is running. OnInfoTouch acts only when this
        /// flag or the house flag is set.
        /// </summary>
        private bool _friendsBonusInfo;
        /// <summary>
        /// Set only after the appearance animation finishes, so a touch during the fade-in cannot
        /// cut the panel short.
        /// </summary>
        private bool _canInfoBeClosed;
        private MegaBonus _ui;
        /// <summary>
        /// Read once in OnInitialize. It then decides the status backlight, the boosted labels and
        /// which info panel content is shown.
        /// </summary>
        private bool _trsEnabled;
        /// <summary>
        /// Loyalty status read once in OnInitialize. It drives the status index maths in
        /// HanldeStartSpin and the TRS info panel state.
        /// </summary>
        private LoyaltyStatus _socialStatus;

        public BonanzaBonusController(
            GameSession gameSession, 
            IMegaBonusApi bonusApi, 
            BonusApi sBonusApi,
            ExecutionStrategies executionStrategies, 
            UIFactory uiFactory, 
            InvisibleOverlayFactory overlayFactory,
            LoyaltyService loyaltyService,
            TrsService trsService,
            ISocialNetwork socialNetwork,
            SessionEventAggregator sessionEventAggregator,
            ShareSettings shareSettings,
            AppEventAggregator appEventAggregator,
            ControllerFactory controllerFactory,
            SF.Common.EventStreaming.IEventStreaming eventStreaming)
        {
            _gameSession = gameSession;
            _bonusApi = bonusApi;
            _sBonusApi = sBonusApi;
            _executionStrategies = executionStrategies;
            _uiFactory = uiFactory;
            _overlayFactory = overlayFactory;
            _loyaltyService = loyaltyService;
            _trsService = trsService;
            _socialNetwork = socialNetwork;
            _sessionEventAggregator = sessionEventAggregator;
            _shareSettings = shareSettings;
            _appEventAggregator = appEventAggregator;
            _controllerFactory = controllerFactory;
            _eventStreaming = eventStreaming;
        }

        /// <summary>
        /// Invoked without a null check when the spin yields no value and no error was shown yet,
        /// so the owner must assign it before the player can tap start.
        /// </summary>
        public Action ShowHourlyPopupError { get; set; }

        /// <summary>
        /// Passed to the execution strategies as the action for a bonus-already-collected server
        /// error, both for the spin and for the collect call.
        /// </summary>
        public Func<Task> ShowAlreadyCollectedPopup { get; set; }

        /// <summary>
        /// Invoked without a null check at the end of a full flow with the bonus amount truncated
        /// to int and 0 as the second argument.
        /// </summary>
        public Action<Int32, Int32> ShowCollectedWithTimer { get; set; }

        /// <summary>
        /// Handed to CallUpdate when the collect response carries no bonusInfo. It runs after the
        /// hourly bonus has been refetched, whether or not that fetch succeeded.
        /// </summary>
        public Action UpdateCallback { get; set; }

        /// <summary>
        /// Runs the golden spin as a child controller of the given controller and waits for it to
        /// finish. Any exception is reported as a SofImpressionFailEvent and swallowed, and the
        /// result is always an empty OperationResult, so callers only await it.
        /// </summary>
        public async Task<OperationResult<Double>> GoldenSpinCollect(ControllerBase controller)
        {
            try
            {
                await controller.CreateAndAddController<GoldenSpinController, Unit>(
                     _controllerFactory,
                     _overlayFactory);
            }
            catch (Exception ex)
            {
                _eventStreaming.SendEvent(new SofImpressionFailEvent(ex));
            }
            return new OperationResult<double>();
        }

        protected override void OnInitialize()
        {
            // Cached here so the spin and info panel logic read one consistent value for the whole
            // controller life.
            _trsEnabled = _trsService.IsTrsAndLoyaltyEnabled;
            _socialStatus = _loyaltyService.SocialStatus;
            // The view exists from initialization, but it is added to the canvas only in OnStart
            // after valid segments arrive.
            _ui = _uiFactory.CreateAndInitialize<MegaBonus>();
            _ui.Id = "BonanzaBonus";
            _ui.SetTrsData(_trsEnabled, _socialStatus, _loyaltyService);
        }

        protected override async void OnStart()
        {
            // The overlay stays up for the whole flow and is removed when the using block exits,
            // including on the early returns.
            using (_overlayFactory.Show(ViewContext))
            {
                double bonusAmount = 0;

                // The fetch is retried with a popup while offline, and an AppException is
                // swallowed without a popup. A failure therefore shows up as a null response or
                // null segments, handled just below.
                var response = await Exec.AsyncBlock(GetMegaBonus)
                    .With(RetryIfNoInternet)
                    .With(IgnoreExceptionWithoutPopup)
                    .Build();

                // No segments means there is nothing to draw on the wheel, so the controller
                // completes with 0 without ever showing the view.
                if (response?.segments == null)
                {
                    Complete(bonusAmount);
                    return;
                }

                _ui.SetData(response.segments);
                _ui.HousebonusinfoCommand += OnHouseBonusInfoClick;
                _ui.FriendsbonusinfoCommand += OnFriendsBonusInfoClick;
                Canvas.AddChild(_ui);
                _ui.WithEarthQuake(_gameSession);
                _ui.Mode_Appearance();
                // The checkbox is preset from the stored share setting. HandleCollect writes the
                // player's final choice back.
                _ui.IsSharingSelected = await _shareSettings.ShouldBeShareCheckboxSelected();

                // HanldeStartSpin completes this source once the server spin returns, so OnStart
                // resumes as soon as the wheel is told where to stop, not after the wheel
                // animation.
                var spinResultTask = new TaskCompletionSource<MegaBonusResult>();
                _ui.StartCommand = () => HanldeStartSpin(spinResultTask);
                var spinResult = await spinResultTask.Task;

                // The controller may have been stopped while waiting for the tap or the server, so
                // the flow ends here without touching the view.
                if (StopToken.IsCancellationRequested)
                {
                    Complete(bonusAmount);
                    return;
                }

                // A null Value means the spin failed. ErrorShown is true when a retry dialog or
                // the already-collected popup has already informed the player, so the generic
                // hourly error is shown only for the remaining failures.
                if (spinResult.Value == null)
                {
                    if (!spinResult.ErrorShown)
                    {
                        ShowHourlyPopupError();
                    }

                    Complete(bonusAmount);
                    return;
                }

                // HandleCollect either sets the response or cancels this source. A cancel surfaces
                // as OperationCanceledException from the await and ends the flow with 0.
                var collectResultTask = new TaskCompletionSource<CollectMegaBonusResponse>();
                _ui.CollectCommand = () => HandleCollect(spinResult.Value, collectResultTask);

                CollectMegaBonusResponse collectResult;
                try
                {
                    collectResult = await collectResultTask.Task;
                    bonusAmount = collectResult.bonusValue;
                }
                catch (OperationCanceledException)
                {
                    Complete(bonusAmount);
                    return;
                }

                try
                {
                    // Waits for the view's Disappeared event, which the disappearance or golden
                    // spin transition started in HandleCollect leads to, before any popup or child
                    // controller is shown over it. Stopping the controller cancels the wait.
                    await TaskUtils.FromEvent(
                        x => _ui.Disappeared += x,
                        x => _ui.Disappeared -= x,
                        StopToken);
                }
                catch (OperationCanceledException)
                {
                    Complete(bonusAmount);
                    return;
                }

                // Sharing is attempted only for a positive amount with the checkbox ticked. Guest
                // and other non-social logins count as shareable without a permission check.
                if (bonusAmount > 0 && _ui.IsSharingSelected)
                {
                    var canBeSharedToFB = _gameSession.LoginMode != LoginMode.Social 
                        || await _socialNetwork.HasPermission(SocialNetworkPermission.Publish);
                    if (!canBeSharedToFB)
                    {
                        // Without the social publish permission, a ShareGiftController is run and
                        // awaited instead of the bubbling share event.
                        await this.CreateAndAddController<ShareGiftController, Unit>(
                            _controllerFactory,
                            _overlayFactory,
                            c => c.Sharing = new BonanzaBonusSharing(bonusAmount));
                    }
                    else
                    {
                        DispatchBubblingEvent(new GiftSharingEvent(new BonanzaBonusSharing(bonusAmount)));
                    }
                }
                // The view is deactivated while the golden spin child controller runs and is
                // reactivated once it returns, whether it succeeded or failed.
                if (IsGoldenSpinAvailable(collectResult))
                {
                    _ui.Active = false;
                    await GoldenSpinCollect(this);
                    _ui.Active = true;
                }
                _sessionEventAggregator.ClosePaymentPage.OnNext(Unit.Nothing);
                
                // Checked again because the sharing and golden spin steps may take long enough for
                // the controller to be stopped.
                if (StopToken.IsCancellationRequested)
                {
                    Complete(bonusAmount);
                    return;
                }

                // Only social logins need the friends permission. When it is missing, the popup is
                // shown in mode 1 and awaited before the bonus is refreshed.
                var hasPermission = _gameSession.LoginMode != LoginMode.Social || 
                    await _socialNetwork.HasPermission(SocialNetworkPermission.Friends);
                if (!hasPermission)
                {
                    await ShowFriendsPermissionPopup(1);
                }

                // When the collect response has no bonus info, the hourly bonus is refetched
                // asynchronously and UpdateCallback runs after it. Otherwise the session is
                // updated directly from the response.
                if (collectResult.bonusInfo == null)
                {
                    CallUpdate(UpdateCallback);
                }
                else
                {
                    _gameSession.UpdateBonus(collectResult.bonusInfo);
                }

                ShowCollectedWithTimer.Invoke((int)bonusAmount, 0);

                Complete(bonusAmount);
            }
        }

        /// <summary>
        /// goldenSpinFlow values 1 and 2 both mean the golden spin follows; any other value means
        /// it does not.
        /// </summary>
        private bool IsGoldenSpinAvailable(CollectMegaBonusResponse response)
        {
            return response.goldenSpinFlow == 1 || response.goldenSpinFlow == 2;
        }

        /// <summary>
        /// Start tap handler. It locks the start button, starts the wheel rotating and then asks
        /// the server for the result. It sets spinResultTask once the server answers, and after the
        /// wheel stops it counts up the amounts and shows the collect button.
        /// </summary>
        private async void HanldeStartSpin(TaskCompletionSource<MegaBonusResult> spinResultTask)
        {
            _ui.DisableStartButton();
            _ui.Mode_StartBtn_Dis();
            _ui.Mode_Rotate();
            _ui.Start();

            SpinMegaBonusResponse spinResult;
            // Retries with a popup while offline, runs ShowAlreadyCollectedPopup for the
            // already-collected error, and turns other recoverable errors into an empty result. A
            // failed spin therefore arrives as a MegaBonusResult with a null Value, with
            // ErrorShown telling OnStart whether the player has seen an error.
            var result = await Exec.AsyncBlock(SpinMegaBonus)
                .With(RetryIfNoInternet)
                .With(ExecuteAlreadyCollectedOnException)
                .With(ReturnOnRecoverableException)
                .Build();
            spinResult = result.Value;

            // On failure the view is hidden and the result is still passed on, so OnStart is not
            // left waiting and can decide about the error popup.
            if (spinResult == null)
            {
                _ui.Mode_Disappearance();
                spinResultTask.SetResult(result);
                return;
            }

            // The counters are reset to 0 because they are counted up from zero once the wheel
            // stops.
            _ui.DataModel.BonanzaBonus = "0";
            _ui.DataModel.FriendsBonus = "0";
            _ui.DataModel.HouseBonus = "0";
            _ui.DataModel.TotalWin = "0";

            InitSpecialButton();
            // A fresh cancellation source and cleared flags make the info panels usable for this
            // spin whatever state earlier clicks left them in.
            _infoPanelAnimCancellation = new CancellationTokenSource();
            _housebonusInfo = false;
            _friendsBonusInfo = false;
            _canInfoBeClosed = false;

            _ui.IsTouchable = true;
            // The touch area covers the whole display so that a tap anywhere can close an open
            // info panel through OnInfoTouch.
            _ui.TouchableArea = new Rectangle(0, 0, _ui.Game.GameView.CurrentDisplayMode.Width, _ui.Game.GameView.CurrentDisplayMode.Height);
            _ui.TouchEvent += OnInfoTouch;

            // The wheel is told which segment to stop on before OnStart is released, so the stop
            // animation and the OnStart flow run together.
            _ui.Stop(spinResult.winId);
            spinResultTask.SetResult(result);

            try
            {
                // Waits for the wheel to finish stopping. If the controller is stopped first, the
                // count-up and the collect button are skipped.
                await TaskUtils.FromEvent(
                    x => _ui.Stopped += x,
                    x => _ui.Stopped -= x,
                    StopToken);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            var animator = new Animator(_ui.FramePulse);
            var animator2 = new Animator(_ui.FramePulse);

            // Chained count-ups: the bonanza amount, then friends, then house, then the total,
            // then the collect button appears. Friends takes 10 ms instead of 1000 ms when it is
            // zero. House is the total less bonanza and friends; for example, bonanza 500, friends
            // 200 and total 1000 give a house bonus of 300.
            animator.LinearInterpolationWithDone(1000, 0, (float) spinResult.megaBonusAmount, v => _ui.DataModel.BonanzaBonus = v.ToCommaSeparatedString(), done: () =>  //animate bonanza bonus, then friends, then house bonus, then total win, then show button
            {
                animator2.LinearInterpolationWithDone(Math.Abs(spinResult.friendsBonusAmount) > 0 ? 1000 : 10, 0, (float)spinResult.friendsBonusAmount,
                    v => _ui.DataModel.FriendsBonus = v.ToCommaSeparatedString(), null, () =>
                    {
                        animator.LinearInterpolationWithDone(1000, 0, (float)(spinResult.totalAmount - (spinResult.megaBonusAmount + spinResult.friendsBonusAmount)),
                            v => _ui.DataModel.HouseBonus = v.ToCommaSeparatedString(), done: () =>
                            {
                                animator2.LinearInterpolationWithDone(1000, 0, (float)spinResult.totalAmount,
                                    v => _ui.DataModel.TotalWin = v.ToCommaSeparatedString(), null, () =>
                                    {
                                        _ui.Mode_CollectBtn_TransitionToUp();
                                    });
                            });
                    });
            });

            if (_trsEnabled)
            {
                // Example, if the loyalty enum values run from 0 to 5 in order. Status 1 gives
                // clamp(-1, 0, 2) = 0, so index 1, boostedIndex 3 and specialStatus 1. Status 4
                // gives clamp(2, 0, 2) = 2, so index 2 after skipping two entries, boostedIndex 2
                // and specialStatus 3.
                var statuses = EnumExt.EnumToArray<LoyaltyStatus>().ToList();
                var clampedStatus = MathHelper.Clamp((int)_socialStatus - 2, 0, 2);
                var index = statuses.Skip(clampedStatus).ToList().IndexOf(_socialStatus);
                var boostedIndex = 4 - index;

                _ui.Backlight.PostStateMachineEvent(String.Format("backlight{0}", index));
                // Statuses above 3 use the text label one past the backlight index. Lower statuses
                // use the same index for both.
                var specialStatus = (int)_socialStatus > 3 ? (index + 1) : index;
                var statusLabel = _ui.TextMode.FindById<SceneObject>(String.Format("Text{0}", specialStatus));
                if (statusLabel != null)
                {
                    //Animation for TRS Status
                    statusLabel.PostStateMachineEvent("anim");
                }
                var isBonanzzaBonusBoosted = false;
                // The bonus counts as boosted if any promotion is a status boost, or a benefit
                // boost described as the Bonanza Bonus. With no promotions it is not boosted.
                if (_trsService.Promotions != null)
                {
                    isBonanzzaBonusBoosted = _trsService.Promotions.Exists(promo => promo.type == "STATUS_BOOST" || (promo.type == "BENEFIT_BOOST" && promo.description == "Bonanza Bonus"));
                }                                
                // The label is looked up by the mirrored boostedIndex, and its result is used
                // without a null check, unlike the status label above.
                _ui.Trs.FindById<SceneObject>($"BoostedLabel{boostedIndex}").PostStateMachineEvent(isBonanzzaBonusBoosted ? "boosted" : "no_boosted");

                _ui.Mode_BonusType_Status();
            }
            _ui.Mode_WinAnimation();
        }

        /// <summary>
        /// Collect tap handler. It blocks further taps on the collect button, collects on the
        /// server, stores the new balance and the sharing choice, and then starts either the golden
        /// spin transition or the disappearance before OnStart resumes.
        /// </summary>
        private async void HandleCollect(SpinMegaBonusResponse spinResult, TaskCompletionSource<CollectMegaBonusResponse> collectResultTask)
        {
            _ui.CollectBtn.IsTouchable = false;
            _appEventAggregator.UISound.OnNext("spin_click");
            // The collect call uses the same retry, already-collected and recoverable-error
            // handling as the spin. Each failure path yields a null response.
            var collectResult = await Exec.AsyncBlock(() => _bonusApi.CollectMegaBonus(false, spinResult.bonusId, BonusType.MegaBonus))
                .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, null, StopToken))
                .With(func => _executionStrategies.ExecuteOnException(
                    func,
                    ShowAlreadyCollectedPopup,
                    (ApiResponseException ex) => ServerErrorRegistry.IsBonusAlreadyCollectedError(ex.ErrorCode),
                    (CollectMegaBonusResponse)null))
                .With(func => _executionStrategies.ReturnOnRecoverableException(func, (CollectMegaBonusResponse)null))
                .Build();

            // A null response or a null balance hides the view and cancels the task, which makes
            // OnStart complete with 0. TrySetCanceled does not throw if the source is already
            // completed.
            if (collectResult?.balance == null)
            {
                _ui.Mode_Disappearance();
                collectResultTask.TrySetCanceled();
                return;
            }

            // The session balance is set before OnStart resumes, so later steps already see the
            // collected chips.
            _gameSession.Balance = collectResult.balance;
            _shareSettings.SetSharingEnabled(_ui.IsSharingSelected);

            if (IsGoldenSpinAvailable(collectResult))
            {
                _ui.Mode_TransitionToSpinOfFortune();
            }
            else
            {
                _ui.Mode_Disappearance();
            }
            collectResultTask.SetResult(collectResult);
        }

        protected override void OnStop()
        {
            // Only the info command handlers attached in OnStart are detached here. Other view
            // handlers are released together with the view in OnDispose.
            if (_ui != null)
            {
                _ui.HousebonusinfoCommand -= OnHouseBonusInfoClick;
                _ui.FriendsbonusinfoCommand -= OnFriendsBonusInfoClick;
            }
            Canvas.RemoveChild(_ui);
        }

        protected override void OnDispose()
        {
            _ui.Dispose();
        }

        /// <summary>
        /// Shows the house bonus panel for one cycle: appear, hold for 2 seconds or until
        /// cancelled, disappear. A click while a panel is animating first cancels that panel's hold
        /// and waits 400 ms before this one starts.
        /// </summary>
        private async void OnHouseBonusInfoClick()
        {
            if (_infoPanelAnimCancellation.IsCancellationRequested || _housebonusInfo) return;
            if (IsInfoPanelAnimating(_ui))
            {
                await ReinitCancellation(StopToken);
            }

            // With TRS on, the panel shows the loyalty status state and a boosted or not-boosted
            // label, using the same promotion test as the spin. Without TRS it shows the plain
            // house bonus content.
            if (_trsEnabled)
            {
                var isBonanzzaBonusBoosted = false;
                if (_trsService.Promotions != null)
                {                  
                  isBonanzzaBonusBoosted = _trsService.Promotions.Exists(promo => promo.type == "STATUS_BOOST" || (promo.type == "BENEFIT_BOOST" && promo.description == "Bonanza Bonus"));
                }
                _ui.InfoPanelMode.PostTrsEvent(new ParamEvent<string>(_socialStatus.ToSolmetorState()));
                if(isBonanzzaBonusBoosted)
                {
                  _ui.Mode_InfoPanel_Mode_BoostedLabel_Boosted();
                }
                else 
                {
                  _ui.Mode_InfoPanel_Mode_BoostedLabel_NoBoosted();
                }
            }
            else
            {
                _ui.Mode_InfoPanel_Mode_HouseBonus();
            }
            _housebonusInfo = true;

            // The appearance is awaited with a token that is never cancelled, so this step runs to
            // the end even when the controller stops.
            await _ui.InfoPanel.WaitForAnimationComplete("appearance_info_panel", new CancellationToken());
            _canInfoBeClosed = true;

            try
            {
                // The hold ends early without an error when a touch, or a click on the other
                // panel, cancels the source.
                await Task.Delay(2000, _infoPanelAnimCancellation.Token);
            }
            catch (OperationCanceledException) { }
            await _ui.InfoPanel.WaitForAnimationComplete("disappearance_info_panel", new CancellationToken());

            _ui.Mode_InfoPanel_Hide();
            // The boosted label is reset to not-boosted so the next panel opening does not show a
            // stale boosted state.
            _ui.Mode_InfoPanel_Mode_BoostedLabel_NoBoosted();
            _canInfoBeClosed = false;
            _housebonusInfo = false;
        }

        /// <summary>
        /// Friends counterpart of the house panel cycle. Connect logins see the connect bonus
        /// content, TRS sees a TRS event, and the rest see the plain friends content.
        /// </summary>
        private async void OnFriendsBonusInfoClick()
        {
            if (_infoPanelAnimCancellation.IsCancellationRequested || _friendsBonusInfo) return;
            if (IsInfoPanelAnimating(_ui))
            {
                await ReinitCancellation(StopToken);
            }

            if (_gameSession.LoginMode == LoginMode.Connect)
            {
                _ui.Mode_InfoPanel_Mode_ConnectBonus();
            }
            else if (_trsEnabled)
            {
                _ui.InfoPanelMode.PostTrsEvent(new ParamEvent<string>("firends_bonus"));
            }
            else
            {
                _ui.Mode_InfoPanel_Mode_FirendsBonus();
            }
            _friendsBonusInfo = true;

            await _ui.InfoPanel.WaitForAnimationComplete("appearance_info_panel", new CancellationToken());
            _canInfoBeClosed = true;

            try
            {
                await Task.Delay(2000, _infoPanelAnimCancellation.Token);
            }
            catch (OperationCanceledException) { }
            await _ui.InfoPanel.WaitForAnimationComplete("disappearance_info_panel", new CancellationToken());

            _ui.Mode_InfoPanel_Hide();
            _canInfoBeClosed = false;
            _friendsBonusInfo = false;
        }

        /// <summary>
        /// Cancels the current hold, waits 400 ms so the running panel can start its disappearance,
        /// and then installs a fresh source. Stopping the controller only cuts the wait short; the
        /// new source is created in either case.
        /// </summary>
        private async Task ReinitCancellation(CancellationToken token)
        {
            _infoPanelAnimCancellation?.Cancel();
            try
            {
                await Task.Delay(400, token);
            }
            catch (OperationCanceledException) { }
            _infoPanelAnimCancellation = new CancellationTokenSource();
        }

        /// <summary>
        /// True while the info panel state machine is in its appearance or disappearance animation
        /// state.
        /// </summary>
        private static bool IsInfoPanelAnimating(MegaBonus p)
        {
            return p.InfoPanel.StateMachine.GetActiveStates().Any(
                s => s.Id == "appearance_info_panel" || s.Id == "disappearance_info_panel");
        }

        /// <summary>
        /// Non-social logins get the special button as a logout action. Social logins without the
        /// friends permission get it as the permission popup in mode 0. Social logins that already
        /// have the permission leave the button unchanged.
        /// </summary>
        private async void InitSpecialButton()
        {
            if (_gameSession.LoginMode != LoginMode.Social)
            {
                _ui.Mode_SpecialBtn_Up2();
                _ui.SpecialCommand = () =>
                {
                    DispatchBubblingEvent(new SocialEvents.Logout());
                };
            }
            else if (_gameSession.LoginMode == LoginMode.Social &&
                     !await _socialNetwork.HasPermission(SocialNetworkPermission.Friends))
            {
                _ui.Mode_SpecialBtn_Up();
                _ui.SpecialCommand = () =>
                {
                    ShowFriendsPermissionPopup(0);
                };
            }
        }

        /// <summary>
        /// Mode 0 and mode 1 pick the popup layout; any other value keeps the default layout. The
        /// popup closes only from NextCommand, with true when the permission was granted, and it is
        /// disposed after ViewContext.Show returns.
        /// </summary>
        private async Task ShowFriendsPermissionPopup(int mode)
        {
            var permissionRequire = _uiFactory.CreateAndInitialize<PermissionRequire>();
            switch (mode)
            {
                case 0:
                    permissionRequire.Mode_Mode0();
                    break;
                case 1:
                    permissionRequire.Mode_Mode1();
                    break;
            }

            var popup = new PopupContract<bool>(permissionRequire);
            permissionRequire.NextCommand = async () =>
            {
                // Permission acquisition is retried with a dialog while offline, and false is used
                // as the fallback value for that strategy.
                var accepted = await Exec.AsyncBlock(AcquirePermission)
                    .With(AwaitInternetWithRetryDialog)
                    .Build();

                if (accepted)
                {
                    // On success the special button is hidden, since the permission it offers has
                    // now been granted.
                    if (_ui != null)
                    {
                        _ui.Mode_SpecialBtn_Hide();
                    }
                    popup.DoClose(true);
                }
                else
                {
                    popup.DoClose(false);
                }
            };

            await ViewContext.Show(popup, StopToken);
            popup.Dispose();
        }

        /// <summary>
        /// Refetches the hourly bonus, ignoring AppException. The session is updated only when a
        /// result arrives, but update runs in every case.
        /// </summary>
        private async void CallUpdate(Action update)
        {
            var spResult = await Exec.AsyncBlock(() => _sBonusApi.GetHourlyBonus())
                .With(func => _executionStrategies.IgnoreException<AppException, SpecialBonusInfo>(func))
                .Build();
            if (spResult != null)
            {
                _gameSession.UpdateBonus(spResult);
            }
            update();
        }

        private Task<MegaBonusValuesResponse> GetMegaBonus()
        {
            return _bonusApi.GetMegaBonus(BonusType.MegaBonus);
        }

        /// <summary>
        /// Wheel segment fetch wrapper. There is no fallback value, so an offline failure leads to
        /// the null response handled in OnStart.
        /// </summary>
        private Task<MegaBonusValuesResponse> RetryIfNoInternet(Func<Task<MegaBonusValuesResponse>> func)
        {
            return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, null, StopToken);
        }

        private Task<MegaBonusValuesResponse> IgnoreExceptionWithoutPopup(Func<Task<MegaBonusValuesResponse>> func)
        {
            return _executionStrategies.IgnoreException<AppException, MegaBonusValuesResponse>(func);
        }

        private async Task<MegaBonusResult> SpinMegaBonus()
        {
            var response = await _bonusApi.SpinMegaBonus(BonusType.MegaBonus);
            return new MegaBonusResult { Value = response };
        }

        /// <summary>
        /// The fallback result has ErrorShown set, so when this strategy yields it, OnStart does
        /// not show the hourly error popup again.
        /// </summary>
        private Task<MegaBonusResult> RetryIfNoInternet(Func<Task<MegaBonusResult>> func)
        {
            return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, new MegaBonusResult { ErrorShown = true }, StopToken);
        }

        /// <summary>
        /// A bonus-already-collected server error runs ShowAlreadyCollectedPopup and yields a
        /// result with ErrorShown set. Other errors are left to the next strategy.
        /// </summary>
        private Task<MegaBonusResult> ExecuteAlreadyCollectedOnException(Func<Task<MegaBonusResult>> func)
        {
            return _executionStrategies.ExecuteOnException(
                func,
                ShowAlreadyCollectedPopup,
                (ApiResponseException ex) => ServerErrorRegistry.IsBonusAlreadyCollectedError(ex.ErrorCode),
                new MegaBonusResult { ErrorShown = true });
        }

        private Task<MegaBonusResult> ReturnOnRecoverableException(Func<Task<MegaBonusResult>> func)
        {
            // A recoverable error gives an empty result, not a null one. The spin handler reads
            // result.Value from it.
            return _executionStrategies.ReturnOnRecoverableException(func, new MegaBonusResult());
        }

        /// <summary>
        /// A tap closes an open panel early only when no reinit is in progress, the appearance has
        /// finished, an appearance or disappearance state is active, and one of the panel cycles is
        /// running. Closing means cancelling its hold.
        /// </summary>
        private async void OnInfoTouch(SceneObject sender, AbstractTouchEvent e)
        {
            if (_infoPanelAnimCancellation.IsCancellationRequested || !_canInfoBeClosed || 
                !IsInfoPanelAnimating(_ui) || (!_housebonusInfo && !_friendsBonusInfo)) return;

            await ReinitCancellation(StopToken);
        }

        private Task<bool> AcquirePermission()
        {
            return _socialNetwork.AcquirePermission("friends", SocialNetworkPermission.Friends);
        }

        /// <summary>
        /// Offline handling for the permission request. It retries with a dialog, and false is the
        /// fallback value, which NextCommand treats as not accepted.
        /// </summary>
        private Task<bool> AwaitInternetWithRetryDialog(Func<Task<bool>> func)
        {
            return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, false, StopToken);
        }
    }
}
