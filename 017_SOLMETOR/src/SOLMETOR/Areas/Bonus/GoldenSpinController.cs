/*
 * Runs a paid prize-wheel bonus from opening to payout. On start it hides the lobby and loads any
 * pending bonus and the wheel segments. It then either resumes the pending result, or fetches a
 * payment page and waits for the player to buy or close. Closing asks for confirmation, which may
 * still lead to a purchase; failed purchases loop back to waiting. After a purchase, or with
 * RecoveryFlow set, the start button spins the wheel, the spin response drives the wheel stop and
 * a chain of counter animations, and Collect updates the balance. Two TaskCompletionSource fields
 * carry button presses into the awaiting OnStart, and OnStop cancels both so that every pending
 * await ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Areas.EarthQuake;
using SOLMETOR.Areas.Generic;
using static SOLMETOR.Areas.Social.SocialEvents;
using Communicator.Core;
using Core;
using Core.Controllers.Infra;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using UI.Common;
using InAppPurchases;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.Utils;
using Core.Utils;
using Ext.SpinOfFortune;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.RateUs;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TrsPromo;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using SF.Common.EventStreaming;
using Evtero.Events;

namespace SOLMETOR.Areas.Bonus
{
    /// <summary>
    /// Every exit path of OnStart and the spin handler ends by calling Complete(Unit.Nothing), so
    /// the controller's result carries no value, only completion.
    /// </summary>
    public class GoldenSpinController : ControllerWithResultBase
    {
        private readonly GameSession _gameSession;
        private readonly ISocialNetwork _socialNetwork;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _spinerOverlayFactory;
        private readonly IMegaBonusApi _bonusApi;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly LoyaltyService _loyaltyService;
        private readonly TrsService _trsService;
        private readonly PaymentFlow _paymentFlow;
        private readonly PaymentSystem _paymentSystem;
        private readonly PaymentPopups _paymentPopups;
        private readonly IErrorsUIFactory _errorsUiFactory;
        private readonly NavigationStack _navigationStack;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly ShareSettings _shareSettings;
        private readonly IFbEventLogger _fbEventLogger;
        private readonly IRateUsService _rateUsService;
        private readonly ILikeUsService _likeUsService;
        private readonly BonusApi _userBonusApi;
        /// <summary>
        /// Created in OnInitialize, added to Canvas in OnStart, removed in OnStop and disposed in
        /// OnDispose.
        /// </summary>
        private MegaBonus _ui;
        /// <summary>
        /// Recreated for each round of the purchase loop in OnStart. PayForMegaBonusButtonPress
        /// completes it with Buy and CloseMegaBonusButtonPress with Close. OnStop cancels it, which
        /// makes the awaiting OnStart complete the controller.
        /// </summary>
        private TaskCompletionSource<SelectResult> _startTokenSource;
        /// <summary>
        /// Set from outside before start. When true, OnStart skips the purchase loop and binds
        /// spinning at once, and the spin handler sends the recovery-mode spin event.
        /// </summary>
        public bool RecoveryFlow { set; get; }

        private readonly IEventStreaming _eventStreaming;

        public GoldenSpinController(GameSession gameSession, ISocialNetwork socialNetwork, UIFactory uiFactory, IOverlayFactory spinerOverlayFactory, IMegaBonusApi bonusApi, ExecutionStrategies executionStrategies, LoyaltyService loyaltyService, TrsService trsService, PaymentFlow paymentFlow, PaymentSystem paymentSystem, PaymentPopups paymentPopups, CommandFactory commandFactory, IErrorsUIFactory errorsUiFactory, NavigationStack navigationStack, AppEventAggregator appEventAggregator, SessionEventAggregator sessionEventAggregator, ShareSettings shareSettings, IFbEventLogger fbEventLogger, IRateUsService rateUsService, ILikeUsService likeUsService, BonusApi userBonusApi, IEventStreaming eventStreaming)
        {
            _gameSession = gameSession;
            _socialNetwork = socialNetwork;
            _uiFactory = uiFactory;
            _spinerOverlayFactory = spinerOverlayFactory;
            _bonusApi = bonusApi;
            _executionStrategies = executionStrategies;
            _loyaltyService = loyaltyService;
            _trsService = trsService;
            _paymentFlow = paymentFlow;
            _paymentSystem = paymentSystem;
            _paymentPopups = paymentPopups;
            _errorsUiFactory = errorsUiFactory;
            _navigationStack = navigationStack;
            _appEventAggregator = appEventAggregator;
            _sessionEventAggregator = sessionEventAggregator;
            _shareSettings = shareSettings;
            _fbEventLogger = fbEventLogger;
            _rateUsService = rateUsService;
            _likeUsService = likeUsService;
            _userBonusApi = userBonusApi;
            _eventStreaming = eventStreaming;
            // Resolved once here and reused by DisaplayErrorMessage for every error popup. The
            // command factory itself is not kept.
            _showGenericPopupCommand = commandFactory.Get<ShowGenericPopupCommand<Unit>>(); 
        }

        protected override void OnInitialize()
        {
            _ui = _uiFactory.CreateAndInitialize<MegaBonus>();
            _ui.Id = "SpinOfFortune";
            // The "Mode" scene object receives the "appearance" state-machine event in OnStart.
            _modes = _ui.FindById<SceneObject>("Mode");
            // Added as a child of the view so the sounds share its lifetime.
            _sounds = _uiFactory.CreateAndInitialize<SoundFeature>();
            _ui.AddChild(_sounds);
        }
 
        /// <summary>
        /// async void, so nothing awaits this method. The controller ends only through the Complete
        /// calls placed on each exit path below.
        /// </summary>
        protected override async void OnStart()
        {
            // Paired with the ShowLobbyEvent dispatched in OnStop.
            DispatchBubblingEvent(new HideLobbyEvent());

            // Both flags are computed once per start and read later by SetTrs, SetInfoPanelStatus
            // and the house-info button.
            _isTrsBoosted = false;
            _isTrsEnabled = _trsService.IsTrsAndLoyaltyEnabled;

            if (_trsService.Promotions != null)
            {
                // Boosted if any promotion is a status boost, or a benefit boost whose description
                // matches exactly. For example, a single promotion {BENEFIT_BOOST, "Other"} gives
                // false.
                _isTrsBoosted = _trsService.Promotions.Exists(promo =>
                    promo.type == "STATUS_BOOST" ||
                    (promo.type == "BENEFIT_BOOST" &&
                     promo.description == "Bonanza Bonus"));
            }

            Canvas.AddChild(_ui);

            _ui.WithEarthQuake(_gameSession);

            // The appearance animation is started but not awaited until after the data loads, so
            // loading overlaps the animation.
            var result = _modes.PostStateMachineEventAsync("appearance");

            // When the intro voice finishes, the looping bonus music begins. RestoreFlow removes
            // this handler.
            _sounds.IntroVoMusicSFX.Player.PlayingFinished += OnPlayerOnPlayingFinished;

            _sounds.BonusIntro.Play();
            _sounds.IntroVoMusicSFX.Play();
            // The spinner covers loading. The finally block removes it even on an exception or on
            // the early return for null data.
            IDisposable spin = _spinerOverlayFactory.Show(ViewContext);

            UserBonus userBonus;
            MegaBonusValuesResponse data;
            try
            {
                // Retry passes null as its fallback when connection retries are given up, and
                // ReturnsIfConnectionLost passes null as the value for an AppException. A null
                // bonus therefore means either no pending bonus or a failed lookup; both continue
                // on the normal purchase path.
                userBonus = await Exec.AsyncBlock(GetActiveBonus)
                    .With(Retry)
                    .With(ReturnsIfConnectionLost)
                    .Build();

                // GetSpinOfFortune already shows an error popup when the response or its segments
                // are null.
                data = await Exec.AsyncBlock(GetSpinOfFortune)
                    .With(Retry)
                    .With(ReturnsIfConnectionLost)
                    .Build();
                // With no wheel data the controller ends after logging a failure event.
                if (data == null)
                {
                    _eventStreaming.SendEvent(new SofImpressionFailEvent(new Exception("Error on loading GetMegaBonus")));
                    Complete(Unit.Nothing);
                    return;
                }
            }
            finally
            {
                if (spin != null) spin.Dispose();
            }
            spin = null;            
            // A pending bonus is resumed instead of selling a new spin. Any exception from
            // RestoreFlow is swallowed, and the controller completes either way.
            if (userBonus != null)
            {
                try
                {
                    await RestoreFlow(userBonus, data);
                }
                catch
                {
                }
                Complete(Unit.Nothing);
                return;
            }
            else
            {
                // A second spinner appears only on the normal path, covering the payment page
                // request.
                spin = _spinerOverlayFactory.Show(ViewContext);
            }

            PaymentPage<string> paymentPage;
            try
            {
                // The empty pair array means no extra parameters. StopToken lets stopping the
                // controller cancel the request.
                paymentPage = await _paymentSystem.GetPaymentPage<string>(PaymentPageType.SpinOfFortune, new KeyValuePair<string, string>[0], ViewContext, StopToken, true);
                // A null page ends the controller silently after a load-failure event. A page
                // without options also shows an error popup before ending.
                if(paymentPage == null)
                {
                    _eventStreaming.SendEvent(new SofImpressionFailEvent(new Exception("Error on loading GetPaymentPage")));
                    Complete(Unit.Nothing);
                    return;
                }
                if (paymentPage.options == null || paymentPage.options.Count == 0)
                {
                    _eventStreaming.SendEvent(new SofImpressionFailEvent(new Exception("Error on processing GetPaymentPage")));
                    await DisaplayErrorMessage("Can't start Spin Of Fortune").Invoke();
                    Complete(Unit.Nothing);
                    return;
                }
            }
            finally
            {
                if (spin != null) spin.Dispose();
            }
            spin = null;

            // Waits for the appearance animation and then 100 units of the canvas frame pulse. The
            // stop check follows because OnStop may have run during these awaits, and the view
            // would already be removed.
            await result;
            await GameTimer.Wait(100, Canvas.FramePulse);
            if (StopToken.IsCancellationRequested)
            {
                Complete(Unit.Nothing);
                return;
            }
            // Kept for the average-value check in SetEndSpinAction.
            _segments = data.segments;
            _ui.SetData(data.segments);
            
            // Only the first payment option is used, here and in every purchase step below.
            _ui.DataModel.Price = paymentPage.options.First().cost.ToCommaSeparatedStringWithFractional();
           
            _ui.SetTrs(_isTrsEnabled, _loyaltyService, _isTrsBoosted);
            // The multiplier is truncated to an int.
            _ui.SetPromotionMultiplyer((int) data.bonusMultiplier, 7);

            _ui.Mode_LightFrame_Appearance();
            _ui.StartRotation();
            _ui.ShowArrow();
            
            // OnStop removes these handlers along with the spin handler.
            _ui.CloseCommand += CloseMegaBonusButtonPress;
            _ui.StartCommand += PayForMegaBonusButtonPress;
            _eventStreaming.SendEvent(new SofImpressionSuccessEvent());
            Task panelAnimationBeforeResponse;
            if (!RecoveryFlow)
            {
                // Started now and awaited only after the purchase loop, so the panel animates
                // while the player decides.
                panelAnimationBeforeResponse = _ui.AfterResponseAppearance();
                var option = SelectResult.None;
                PaymentFlowSelectionResult paymentFlowResult = PaymentFlowSelectionResult.None;
                // Each round waits for one button press and runs the payment flow for it. Error
                // repeats the round, Decline ends the controller and Success leaves the loop. For
                // example, Buy followed by a store cancel returns Cancelled, which
                // PaymentFlowInitiate maps to Error, so the loop waits again.
                do
                {
                    // A completed TaskCompletionSource cannot be completed again, so each round
                    // needs a new one.
                    _startTokenSource = new TaskCompletionSource<SelectResult>();

                    // The back navigation acts as the close button, but only while a choice is
                    // awaited. The finally block unregisters it on every outcome.
                    var cancellable = new ActionCancellable(CloseMegaBonusButtonPress);
                    _navigationStack.Register(cancellable);
                    try
                    {
                        // Cancellation by OnStop surfaces here as OperationCanceledException.
                        option = await _startTokenSource.Task;
                    }
                    catch (OperationCanceledException)
                    {
                        Complete(Unit.Nothing);
                        return;
                    }
                    finally
                    {
                        _navigationStack.Unregister(cancellable);
                    }
                    // RetryPayment falls back to Error when retries are given up, and
                    // IgnorePaymentIfException turns any exception into Error. A faulting payment
                    // therefore repeats the round instead of ending OnStart.
                    paymentFlowResult = await Exec.AsyncBlock(() => ProcessPaymentFlow(option, paymentPage, data.totalMaxMegaBonusValue))
                        .With(RetryPayment)
                        .With(IgnorePaymentIfException).Build();
                    if (paymentFlowResult == PaymentFlowSelectionResult.Decline)
                    {
                        Complete(Unit.Nothing);
                        return;
                    }
                } while (paymentFlowResult == PaymentFlowSelectionResult.Error);

                await panelAnimationBeforeResponse;

                _ui.Mode_StartBtn_UpSpinNow();
                _ui.Mode_SpinOfFortunePanel_BigMoney();
                _ui.Mode_StateAfterPurchase();
                // The start button is unbound from buying here and bound to spinning below, so a
                // press after purchase cannot start another purchase.
                _ui.StartCommand -= PayForMegaBonusButtonPress;
                // Chooses which boost-panel hide animation runs when the wheel spins.
                _isPurchaseShown = true;

                // Shows the points of the option that was bought, again the first option.
                var paidOption = paymentPage.options.First();
                var showTask = ShowPanelAfterPurchase(paidOption.srPoints.ToCommaSeparatedString());

                await showTask;
            }
            else
            {
                _ui.Mode_StartBtn_UpSpinNow();
                _ui.Mode_SpinOfFortunePanel_BigMoney();
                _ui.StartCommand -= PayForMegaBonusButtonPress;
               
                await _ui.RestoreAppearance();
            }
            // From here the start button spins. The spin source below is completed true by
            // Collect, failed by a null spin or collect response, or cancelled by OnStop; every
            // outcome reaches Complete.
            _ui.StartCommand += SpinMegaBonusButtonPress;
            _spinTokenSource = new TaskCompletionSource<bool>();
            try
            {
                await _spinTokenSource.Task;
            }
            catch (Exception)
            {
                Complete(Unit.Nothing);
                return;
            }

            Complete(Unit.Nothing);
        }

        /// <summary>
        /// Switches from the intro voice to the looping bonus music.
        /// </summary>
        private void OnPlayerOnPlayingFinished()
        {
            _sounds.BonusLoop.Loop = true;
            _sounds.BonusLoop.Play();
        }

        /// <summary>
        /// Resumes a pending bonus without charging. When the bonus info is a RecoveryBonusInfo,
        /// the wheel is set to the stored winning sector and the counters and Collect button are
        /// prepared at once. Otherwise no Collect handler is bound, so only OnStop's cancellation
        /// ends the await; OnStart catches the resulting exception.
        /// </summary>
        private async Task RestoreFlow(UserBonus userBonus, MegaBonusValuesResponse data)
        {
            _sounds.IntroVoMusicSFX.Player.PlayingFinished -= OnPlayerOnPlayingFinished;
            // Created before SetEndSpinAction so that its Collect handler completes this instance.
            _spinTokenSource = new TaskCompletionSource<bool>();
            // _segments is not filled on this path, so it stays empty in SetEndSpinAction.
            var recoveryInfo = userBonus.bonusInfo as RecoveryBonusInfo;
            _ui.SetData(data.segments);
            _ui.SetTrs(_isTrsEnabled, _loyaltyService, _isTrsBoosted);

            _ui.Mode_SpinOfFortunePanel_AppearanceAfterResponse();

            if (recoveryInfo != null)
            {
                _ui.SetSector(recoveryInfo.spinResultDto.winId);
                SetEndSpinAction(recoveryInfo.spinResultDto);
            }

            SetWinPanel();
            await _spinTokenSource.Task;
        }

        private async Task ShowPanelAfterPurchase(string srPoints)
        {
            await _ui.ShowPanelAfterPurchase(srPoints);
        }

        /// <summary>
        /// async void button handler.
        /// </summary>
        private async void SpinMegaBonusButtonPress()
        {
            if(!RecoveryFlow) 
                _eventStreaming.SendEvent(new SofUserActionSpinEvent());
            else
                _eventStreaming.SendEvent(new SofUserActionSpinRecoveryModeEvent());

            // The start button is disabled before the request, so a second press cannot send
            // another spin while this one runs.
            _ui.DisableStartButton();
            _ui.Mode_StartBtn_DisSpinNow();
            _ui.Mode_Rotate();
            _ui.Mode_LightFrame_Rotate();
            _ui.Start();
            
            // A purchased spin and a restored spin use different hide animations for the boost
            // panel.
            if (_isPurchaseShown) _ui.Mode_BoostPanel_BonusBoostAfterPurchaseHide();
            else _ui.Mode_BoostPanel_BonusBoostAfterRestoreHide();
            
            _sounds.VoBigMoney.Play();
            _ui.HideArrow();

            // Retries on lost internet. An ApiResponseException whose code is registered as
            // bonus-already-collected shows that message, other ApiResponseExceptions show "Error
            // occurred", and recoverable exceptions are returned as null. Each of these outcomes
            // yields null.
            var result = await Exec.AsyncBlock(SpinOfFortune)
                .With(Retry)
                .With(DisaplayIfConnectionLost)
                .With(IgnoreConnectionLost)
                .With(RecoveryOnSpinFinishedIfConnectionLost).Build();

            // A failed spin faults the spin source, and OnStart catches the exception and
            // completes.
            if (result == null)
            {
                _spinTokenSource.TrySetException(new ArgumentException());
                return;
            }

            // Resets the counters to "0" and binds the info buttons before the wheel stops.
            SetWinPanel();

            // The wheel loop no longer loops; OnWheelSectorChanged restarts it at each sector
            // instead, giving one tick per sector.
            _sounds.WheelSFXLoop.Loop = false;
            _ui.SectorChanged += OnWheelSectorChanged;
            // The wheel stops on the sector chosen by the server. Waiting for Stopped ends early
            // only through StopToken.
            _ui.Stop(result.winId);
            try
            {
                await TaskUtils.FromEvent(x => _ui.Stopped += x, x => _ui.Stopped -= x, StopToken);
            }
            catch (OperationCanceledException)
            {
                Complete(Unit.Nothing);
                return;
            }

            SetEndSpinAction(result);
        }

        /// <summary>
        /// Prepares the win panel and its two info buttons. Each info button cancels any running
        /// info-panel animation, waits for it to end and starts its own with a fresh token. A touch
        /// anywhere on the full-screen area only cancels and resets.
        /// </summary>
        private void SetWinPanel()
        {
            _ui.DataModel.BonanzaBonus = "0";
            _ui.DataModel.FriendsBonus = "0";
            _ui.DataModel.HouseBonus = "0";
            _ui.DataModel.TotalWin = "0";

            InitSpecialButton(_ui);

            // A fresh token plus an already completed task, so the first ReinitCancellation finds
            // nothing to wait for.
            _infoPanelAnimCancellation = new CancellationTokenSource();
            _panelAnimation = Task.FromResult(true);
            _ui.IsTouchable = true;
            _ui.TouchableArea = new Rectangle(0, 0, _ui.Game.GameView.CurrentDisplayMode.Width, _ui.Game.GameView.CurrentDisplayMode.Height);

            // Ignored while a reset is in progress or while the view reports an info-panel
            // animation. Otherwise a tap dismisses the current panel animation.
            _ui.TouchEvent += async (o, e) =>
            {
                if (_infoPanelAnimCancellation.IsCancellationRequested || _ui.IsInfoPanelAnimation())
                    return;

                await ReinitCancellation();
            };

            _ui.HousebonusinfoCommand = async () =>
            {
                if (_infoPanelAnimCancellation.IsCancellationRequested)
                    return;

                // False means another reset is already running, so this press is dropped.
                var result = await ReinitCancellation();
                if (!result) return;

                // With the TRS feature on, the panel shows loyalty status; otherwise it shows the
                // plain house-bonus mode.
                if (_isTrsEnabled) _ui.SetInfoPanelStatus(_loyaltyService, _isTrsBoosted);
                else _ui.Mode_InfoPanel_Mode_HouseBonus();
                // Stored so that the next reset can await this animation before replacing the
                // token.
                _panelAnimation = _ui.PlayPanelAnimation(_infoPanelAnimCancellation.Token);
            };

            _ui.FriendsbonusinfoCommand = async () =>
            {
                if (_infoPanelAnimCancellation.IsCancellationRequested)
                    return;

                var result = await ReinitCancellation();
                if (!result) return;

                // Guest logins see the connect message and all other login modes the friends
                // message. The event strings are passed as they stand.
                if(_gameSession.LoginMode == LoginMode.Guest)
                    _ui.InfoPanelMode.PostTrsEvent(new ParamEvent<string>("connect_bonus"));
                else
                    _ui.InfoPanelMode.PostTrsEvent(new ParamEvent<string>("firends_bonus"));

                _panelAnimation = _ui.PlayPanelAnimation(_infoPanelAnimCancellation.Token);
            };
        }

        /// <summary>
        /// Plays the win sequence and binds Collect. It runs after the wheel stops, or at once in
        /// RestoreFlow. Once the outro sound finishes, the lobby sound volume is set to 0.2.
        /// </summary>
        private async void SetEndSpinAction(SpinMegaBonusResponse result)
        {
            _sounds.BonusLoop.Stop();
            _sounds.BonusOutro.Player.PlayingFinished += () => _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);
            _sounds.BonusOutro.Play();

            _ui.Mode_StartBtn_Dis();
            _ui.Mode_WinAnimation();
            _ui.Mode_SpinOfFortunePanel_WillDone();
            _ui.Mode_LightFrame_WinAnimation();

            var animator = new Animator(_ui.FramePulse);
            var animator2 = new Animator(_ui.FramePulse);
            
            // Average of the segment values. For example, segments 100, 200 and 600 give 300, so a
            // win of 300 or more triggers the rate-us prompt, and the like-us prompt follows
            // unless rate-us was ignored. With no segments the average is 0/0 = NaN, the
            // comparison is false and no prompt appears. The counters below start only after these
            // prompts resolve.
            double averageBet = _segments.Sum((item) => item.Value) / _segments.Count;
            if (result.megaBonusAmount >= averageBet)
            {
                var reason = await _rateUsService.SpinOfFortuneWin();
                if (RateUsReason.Ignored != reason)
                {
                    await _likeUsService.SpinOfFortuneWin();
                }
            }

            // Four chained counts, each starting in the previous one's done callback: bonanza
            // (1000 ms), friends (10 ms when zero), house as total minus bonanza and friends, and
            // total. For example, total 5000, bonanza 3000 and friends 500 give a house count of
            // 1500. The Collect button appears, and both animators are disposed, only after the
            // last count.
            animator.LinearInterpolationWithDone(1000, 0, (float)result.megaBonusAmount, v => _ui.DataModel.BonanzaBonus = v.ToCommaSeparatedString(), null, () =>
            {
                animator2.LinearInterpolationWithDone(Math.Abs(result.friendsBonusAmount) > 0 ? 1000 : 10, 0, (float)result.friendsBonusAmount, v => _ui.DataModel.FriendsBonus = v.ToCommaSeparatedString(), null, () =>
                {
                    animator.LinearInterpolationWithDone(1000, 0, (float)(result.totalAmount - (result.megaBonusAmount + result.friendsBonusAmount)), v => _ui.DataModel.HouseBonus = v.ToCommaSeparatedString(), null, () =>
                    {
                        animator2.LinearInterpolationWithDone(1000, 0, (float)result.totalAmount, v => _ui.DataModel.TotalWin = v.ToCommaSeparatedString(), null, () =>
                        {
                            _ui.Mode_CollectBtn_Up();
                            animator.Dispose();
                            animator2.Dispose();
                        });
                    });
                });
            });

            // Collect is added as a handler on every call of this method.
            _ui.CollectCommand += async () =>
            {
                _eventStreaming.SendEvent(new SofActionCollectEvent());
                _appEventAggregator.UISound.OnNext("spin_click");
                _ui.DisableCollectButton();

                // Same policy chain as the spin request, so any failure comes back as null.
                var collectResponse = await Exec.AsyncBlock(() => _bonusApi.CollectMegaBonus(false, result.bonusId, BonusType.SpinOfFortune))
                    .With(Retry)
                    .With(DisaplayIfConnectionLost)
                    .With(IgnoreConnectionLost)
                    .With(RecoveryOnSpinFinishedIfConnectionLost)
                    .Build();

                // A failed collect faults the spin source, ending the controller without changing
                // the balance.
                if (collectResponse == null)
                {
                    _spinTokenSource.TrySetException(new ArgumentException());
                    return;
                }
                // The balance is taken from the server response, not added locally.
                _gameSession.Balance = collectResponse.balance;

                // The view disappears before the spin source completes, so OnStart's Complete runs
                // after the view is hidden.
                await _ui.Disappearance();
                _spinTokenSource.TrySetResult(true);
            };
        }

        #region red team

        /// <summary>
        /// Returns false if a reset is already underway, so overlapping taps do not both cancel.
        /// Otherwise it cancels the current token if not yet cancelled, waits for the running panel
        /// animation and installs a new token. While it waits, the cancelled token makes the
        /// info-button handlers return early.
        /// </summary>
        private async Task<bool> ReinitCancellation()
        { 
            if (_isCancelling) return false;
            _isCancelling = true;
            
            if (!_infoPanelAnimCancellation.IsCancellationRequested)
            {
                _infoPanelAnimCancellation.Cancel();
                await _panelAnimation; 
            }
            _infoPanelAnimCancellation = new CancellationTokenSource();
            _isCancelling = false;
            return true;
        }

        #endregion

        /// <summary>
        /// Returns the popup as a deferred call, so it can be handed to ExecuteOnException or
        /// invoked directly.
        /// </summary>
        private Func<Task> DisaplayErrorMessage(string text)
        {
            return () => _showGenericPopupCommand.Execute(ViewContext, StopToken, "Spin Of Fortune", text, new[] {"Ok"}, true, true);
        }

        private readonly ShowGenericPopupCommand<Unit> _showGenericPopupCommand;

        private CancellationTokenSource _infoPanelAnimCancellation;
        
        private Task _panelAnimation;
        private bool _isCancelling;

        /// <summary>
        /// Awaited by OnStart at the end of both the normal and recovery flows; see the
        /// spin-binding step for how it completes.
        /// </summary>
        private TaskCompletionSource<bool> _spinTokenSource;

        /// <summary>
        /// Login modes other than external social get a button that dispatches Logout. External
        /// social logins without friends permission get a button that opens the permission popup.
        /// With the permission already granted, no special button is set up. async void because the
        /// permission check is awaited.
        /// </summary>
        private async void InitSpecialButton(MegaBonus bonus)
        {
            if (_gameSession.LoginMode != LoginMode.ExternalSocial)
            {
                bonus.Mode_SpecialBtn_Up2();
                bonus.SpecialCommand = () => DispatchBubblingEvent(new Logout());
            }
            else if (_gameSession.LoginMode == LoginMode.ExternalSocial && !await _socialNetwork.HasPermission(SocialNetworkPermission.Friends))
            {
                bonus.Mode_SpecialBtn_Up();
                bonus.SpecialCommand = async () =>
                {
                    await ShowFriendsPermissionPopup(0, bonus);
                };
            }
        }
        
        /// <summary>
        /// Mode 0 or 1 picks the popup layout; any other value keeps its default. Next requests the
        /// friends permission, with connection loss read as false. A grant hides the special button
        /// and closes the popup with true; anything else closes it with false. The contract is
        /// disposed after the popup is shown and closed.
        /// </summary>
        private async Task ShowFriendsPermissionPopup(int mode, MegaBonus bonus)
        {
            PermissionRequire popup = _uiFactory.CreateAndInitialize<PermissionRequire>();
            
            switch (mode)
            {
                case 0:
                    popup.Mode_Mode0();
                    break;
                case 1:
                    popup.Mode_Mode1();
                    break;
            }
            var permissionResult = new PopupContract<bool>(popup);
            popup.NextCommand = async () =>
            {
                var result = await Exec.AsyncBlock(AskFriendPermission)
                    .With(ReturnsFalseIfConnectionLost)
                    .Build();
                
                if(result)
                {
                    if (bonus != null) bonus.Mode_SpecialBtn_Hide();
                    permissionResult.DoClose(true);
                }
                else
                {
                    permissionResult.DoClose(false);
                }
            };
            await ViewContext.Show(permissionResult, StopToken);
            permissionResult.Dispose();
        }
        
        private Task<bool> AskFriendPermission()
        {
            return _socialNetwork.AcquirePermission("friends",
                SocialNetworkPermission.Friends);
        }

        /// <summary>
        /// Passes false as the fallback when connection retries are given up.
        /// </summary>
        private Task<bool> ReturnsFalseIfConnectionLost(Func<Task<bool>> func)
        {
            return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, false, StopToken);
        }

        /// <summary>
        /// Close leads to the exit confirmation and Buy to a purchase. Any other selection returns
        /// Error, which makes the purchase loop wait again.
        /// </summary>
        private Task<PaymentFlowSelectionResult> ProcessPaymentFlow(SelectResult selection, PaymentPage<string> paymentPage, double maxCoins)
        {
            switch (selection)
            {
                case SelectResult.Close:
                    return CloseConfirmation(paymentPage, maxCoins);

                case SelectResult.Buy:
                    return PaymentFlowInitiate(paymentPage, false);

                default:
                    return Task.FromResult(PaymentFlowSelectionResult.Error);
            }
        }

        /// <summary>
        /// Only PaymentFlowStatus.Success maps to Success; every other status, including Cancelled,
        /// becomes Error. buyOnClose only picks the transaction source tag.
        /// </summary>
        private async Task<PaymentFlowSelectionResult> PaymentFlowInitiate(PaymentPage<string> paymentPage, bool buyOnClose)
        {
            var option = paymentPage.options.First();
            var result = await BuyGoldenSpin(paymentPage, option, buyOnClose ? TransactionSourceType.SpinOfFortuneBuyOnClose : TransactionSourceType.SpinOfFortuneMainBuy);

            switch (result)
            {
                case PaymentFlowStatus.Success:
                    return PaymentFlowSelectionResult.Success;

                default:
                    return PaymentFlowSelectionResult.Error;
            }
        }

        /// <summary>
        /// The confirmation shows the maximum total coins and the price. When the result reports
        /// IsCompleted, as after Spin Now closes it with true, the purchase runs tagged as
        /// buy-on-close. Otherwise an exit event is sent and Decline ends the controller.
        /// </summary>
        private async Task<PaymentFlowSelectionResult> CloseConfirmation(PaymentPage<string> paymentPage, double coins)
        {
            var result = await ShowExitConfirmationPoup(coins.ToCommaSeparatedString(), paymentPage.options.First().cost.ToCommaSeparatedStringWithFractional());
            if (result.IsCompleted)
            {
                return await PaymentFlowInitiate(paymentPage, true);
            }
            _eventStreaming.SendEvent(new SofActionExitEvent());
            return PaymentFlowSelectionResult.Decline;
        }

        private async Task<OperationResult<bool>> ShowExitConfirmationPoup(String coins, String cost)
        {
            SpinOfFortuneExit popup = _uiFactory.CreateAndInitialize<SpinOfFortuneExit>();
            // The using block disposes the popup contract once the popup has closed.
            using (var popupResult = new PopupContract<bool>(popup))
            {
                popup.DataModel.Coins = coins;
                popup.DataModel.Price = cost;

                popup.SpinnowCommand = () =>
                {
                    popupResult.DoClose(true);
                };

                return await ViewContext.Show(popupResult, StopToken);
            }
        }

        private bool _isPurchaseShown = false;
        /// <summary>
        /// Set on the first close press and never reset, so every later purchase event uses the Rus
        /// variant.
        /// </summary>
        private bool _isAreYouSureShown = false;

        /// <summary>
        /// Sends analytics, covers the store purchase with a spinner, then shows the popup and logs
        /// the events matching the returned status. The transaction is created inside a lambda, so
        /// it runs only when the payment flow calls it.
        /// </summary>
        private async Task<PaymentFlowStatus> BuyGoldenSpin(PaymentPage<string> paymentPage, Option<string> option, TransactionSourceType transactionSourceType = TransactionSourceType.SpinOfFortuneMainBuy)
        {
            IDisposable spin;
            PaymentFlowResult result;
            if (!_isAreYouSureShown)
                _eventStreaming.SendEvent(new SofImpressionPurchaseScreenSuccessMainEvent());
            else
                _eventStreaming.SendEvent(new SofImpressionPurchaseScreenSuccessRusEvent());

            spin = _spinerOverlayFactory.Show(ViewContext);
            try
            {
                _fbEventLogger.InitiatedCheckout(option.cost, "USD", "");

                if (!_isAreYouSureShown)
                    _eventStreaming.SendEvent(new SofUserActionStartPurchaseMainEvent());
                else
                    _eventStreaming.SendEvent(new SofUserActionStartPurchaseRusEvent());

                // PaymentFlow.Buy runs between the spinner and the finally block, so the spinner
                // is removed even if Buy throws.
                result = await _paymentFlow.Buy(PaymentType.InApp, option.mobileProductName, option.cost, () =>
                    _paymentSystem.CreateTransaction(
                        PaymentType.SpinOfFortune,
                        option.mobileProductName,
                        option.cost,
                        paymentPage.pageId,
                        option.optionId,
                        transactionSourceType,
                        new KeyValuePair<string, string>[0])
                );
            }
            finally
            {
                if (spin != null) spin.Dispose();
            }
            spin = null;
            switch (result.Status)
            {
                case PaymentFlowStatus.Cheated:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await _paymentPopups.ShowPaymentsRestrictedPopup(this);
                    break;

                case PaymentFlowStatus.Restricted:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    break;

                case PaymentFlowStatus.Declined:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    // "-1" stands in for the transaction id when no transaction result exists.
                    if(!_isAreYouSureShown)
                        _eventStreaming.SendEvent(new SofActionPurchaseFailMainEvent(result.CreateTransactionResult?.TransactionId ?? "-1"));
                    else
                        _eventStreaming.SendEvent(new SofActionPurchaseFailRusEvent(result.CreateTransactionResult?.TransactionId ?? "-1"));
                    
                    // A transaction error containing "Connection lost" gets the connection-lost
                    // popup instead of the purchase-failed popup.
                    if (result.CreateTransactionResult != null &&
                        result.CreateTransactionResult.Error.Contains("Connection lost"))
                    {
                        var popup = await TaskUtils.Run(() => _errorsUiFactory.CreateConnectionLostPopup(), CancellationToken.None);
                        using (popup)
                        {
                            await ViewContext.Show(popup, StopToken);
                        }
                    }
                    else{
                        await _paymentPopups.ShowPurchaseFailedPopup(this);
                    }
                    break;

                case PaymentFlowStatus.Success:
                    // Success logs the cost from the server's transaction status rather than the
                    // option cost, and publishes the payment on the session Purchased stream.
                    _fbEventLogger.Purchase(result.Payment.Extra.TransactionStatusResponse.cost, "USD", "");
                    _sessionEventAggregator.Purchased.OnNext(new Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>(result.Payment, result.Payment.Extra.TransactionStatusResponse));
                    
                    if(!_isAreYouSureShown)
                        _eventStreaming.SendEvent(new SofTransactionCreatedMainEvent(result.CreateTransactionResult?.TransactionId ?? "-1"));
                    else
                        _eventStreaming.SendEvent(new SofTransactionCreatedRusEvent(result.CreateTransactionResult?.TransactionId ?? "-1"));
                    break;

                case PaymentFlowStatus.PaymentInvalid:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                   
                    if(!_isAreYouSureShown)
                        _eventStreaming.SendEvent(new SofActionPurchaseFailMainEvent(result.CreateTransactionResult?.TransactionId ?? "-1"));
                    else
                        _eventStreaming.SendEvent(new SofActionPurchaseFailRusEvent(result.CreateTransactionResult?.TransactionId ?? "-1"));

                    await _paymentPopups.ChooseAndShowPurchaseFailedPopup(this, result.Payment);
                    break;

                case PaymentFlowStatus.Cancelled:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    
                    if(!_isAreYouSureShown)
                        _eventStreaming.SendEvent(new SofActionPurchaseCancelMainEvent(result.CreateTransactionResult?.TransactionId ?? "-1"));
                    else
                        _eventStreaming.SendEvent(new SofActionPurchaseCancelRusEvent(result.CreateTransactionResult?.TransactionId ?? "-1"));
                    break;

                // Other statuses show no popup and send no event.
                default:
                    break;
            }
            return result.Status;
        }

        /// <summary>
        /// Completes the pending choice with Buy; TrySetResult ignores any further presses within
        /// the same round.
        /// </summary>
        private void PayForMegaBonusButtonPress()
        {
            if (!_isAreYouSureShown)
            {
                _eventStreaming.SendEvent(new SofUserActionStartPurchaseMainEvent());
            }
            else
            {
                _eventStreaming.SendEvent(new SofUserActionStartPurchaseRusEvent());
            }
            _startTokenSource.TrySetResult(SelectResult.Buy);
        }

        /// <summary>
        /// Marks the confirmation as shown before completing the choice. The back navigation
        /// registered in OnStart calls this same method.
        /// </summary>
        private void CloseMegaBonusButtonPress()
        {
            _isAreYouSureShown = true;
            _eventStreaming.SendEvent(new SofUserActionCloseMainEvent());
            _startTokenSource.TrySetResult(SelectResult.Close);
        }

        /// <summary>
        /// Removes the view and its handlers, then cancels both sources so that the awaits in
        /// OnStart and RestoreFlow end. The null checks cover a stop that comes before a source was
        /// created.
        /// </summary>
        protected override void OnStop()
        {
            Canvas.RemoveChild(_ui);
            _ui.CloseCommand -= CloseMegaBonusButtonPress;
            _ui.StartCommand -= PayForMegaBonusButtonPress;
            _ui.StartCommand -= SpinMegaBonusButtonPress;
            _startTokenSource?.TrySetCanceled();
            _spinTokenSource?.TrySetCanceled();
            DispatchBubblingEvent(new ShowLobbyEvent());
        }

        /// <summary>
        /// Disposes the view created in OnInitialize.
        /// </summary>
        protected override void OnDispose()
        {
            _ui.Dispose();
        }

        private SceneObject _modes;
        private SoundFeature _sounds;

        /// <summary>
        /// Starts empty and is replaced by the server segments on the normal path only.
        /// </summary>
        private Dictionary<string, double> _segments = new Dictionary<string, double>();
        private bool _isTrsEnabled;
        private bool _isTrsBoosted;

        #region new

        /// <summary>
        /// Returns the first SpinOfFortune bonus among the user's bonuses, or null when there is
        /// none.
        /// </summary>
        private async Task<UserBonus> GetActiveBonus()
        {
            var bonusFlag = await _userBonusApi.GetUserBonuses();
            return bonusFlag.FirstOrDefault(item => item.bonusType == BonusType.SpinOfFortune);
        }

        /// <summary>
        /// The Retry and policy overloads below are picked by the return type of the wrapped call
        /// inside Exec.AsyncBlock. Each passes its own fallback value.
        /// </summary>
        private Task<UserBonus> Retry(Func<Task<UserBonus>> func)
        {
            return _executionStrategies.RetryIfNoInternetWithPopup<UserBonus>(func, ViewContext, null, StopToken);
        }

        private Task<UserBonus> ReturnsIfConnectionLost(Func<Task<UserBonus>> func)
        {
            // An AppException yields null instead of propagating.
            return _executionStrategies.IgnoreException<AppException, UserBonus>(func, null);
        }

        private async Task<MegaBonusValuesResponse> GetSpinOfFortune()
        {
            var response = await _bonusApi.GetMegaBonus(BonusType.SpinOfFortune);
            // A null response and a response without segments both show the start error and return
            // null.
            if (response?.segments == null)
            {
                await DisaplayErrorMessage("Can't start Spin Of Fortune").Invoke();
                return null;
            }
            return response;
        }

        private Task<MegaBonusValuesResponse> Retry(Func<Task<MegaBonusValuesResponse>> func)
        {
            return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, null, StopToken);
        }

        private Task<MegaBonusValuesResponse> ReturnsIfConnectionLost(Func<Task<MegaBonusValuesResponse>> func)
        {
            return _executionStrategies.IgnoreException<AppException, MegaBonusValuesResponse>(func, null);
        }

        private Task<PaymentFlowSelectionResult> RetryPayment(Func<Task<PaymentFlowSelectionResult>> func)
        {
            return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, PaymentFlowSelectionResult.Error, StopToken);
        }

        private Task<PaymentFlowSelectionResult> IgnorePaymentIfException(Func<Task<PaymentFlowSelectionResult>> func)
        {
            // Catches every exception type, not only AppException, turning it into Error.
            return _executionStrategies.IgnoreException<Exception, PaymentFlowSelectionResult>(func, PaymentFlowSelectionResult.Error);
        }

        private Task<SpinMegaBonusResponse> SpinOfFortune()
        {
            return _bonusApi.SpinMegaBonus(BonusType.SpinOfFortune);
        }

        private Task<SpinMegaBonusResponse> Retry(Func<Task<SpinMegaBonusResponse>> func)
        {
            return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, null, StopToken);
        }

        private Task<SpinMegaBonusResponse> DisaplayIfConnectionLost(Func<Task<SpinMegaBonusResponse>> func)
        {
            // Only an ApiResponseException whose code the registry marks as already collected
            // shows this message; null is the fallback value.
            return _executionStrategies.ExecuteOnException(func, DisaplayErrorMessage("The bonus was already collected"),
                (ApiResponseException ex) =>
                    ServerErrorRegistry.IsBonusAlreadyCollectedError(ex.ErrorCode)
                , null);
        }

        private Task<SpinMegaBonusResponse> IgnoreConnectionLost(Func<Task<SpinMegaBonusResponse>> func)
        {
            // No filter is passed, so any ApiResponseException shows "Error occurred" and falls
            // back to null.
            return _executionStrategies.ExecuteOnException<ApiResponseException, SpinMegaBonusResponse>(func, DisaplayErrorMessage("Error occurred"), null, null);
        }

        private Task<SpinMegaBonusResponse> RecoveryOnSpinFinishedIfConnectionLost(Func<Task<SpinMegaBonusResponse>> func)
        {
            // Recoverable exceptions yield null, which fails the spin source.
            return _executionStrategies.ReturnOnRecoverableException(func, null);
        }

        /// <summary>
        /// Restarts the tick sound at each sector change, since the loop was switched off before
        /// the stop.
        /// </summary>
        private void OnWheelSectorChanged()
        {
            _sounds.WheelSFXLoop.Stop();
            _sounds.WheelSFXLoop.Play();
        }

        private Task<CollectMegaBonusResponse> Retry(Func<Task<CollectMegaBonusResponse>> func)
        {
            return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, null, StopToken);
        }

        /// <summary>
        /// Same already-collected handling as the spin request, applied to Collect.
        /// </summary>
        private Task<CollectMegaBonusResponse> DisaplayIfConnectionLost(Func<Task<CollectMegaBonusResponse>> func)
        {
            return _executionStrategies.ExecuteOnException(func, DisaplayErrorMessage("The bonus was already collected"),
                (ApiResponseException ex) =>
                    ServerErrorRegistry.IsBonusAlreadyCollectedError(ex.ErrorCode)
                , null);
        }

        private Task<CollectMegaBonusResponse> IgnoreConnectionLost(Func<Task<CollectMegaBonusResponse>> func)
        {
            return _executionStrategies.ExecuteOnException<ApiResponseException, CollectMegaBonusResponse>(func, DisaplayErrorMessage("Error occurred"), null, null);
        }

        private Task<CollectMegaBonusResponse> RecoveryOnSpinFinishedIfConnectionLost(Func<Task<CollectMegaBonusResponse>> func)
        {
            return _executionStrategies.ReturnOnRecoverableException(func, null);
        }

        #endregion
    }
}
