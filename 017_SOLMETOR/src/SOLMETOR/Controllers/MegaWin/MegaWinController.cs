/*
 * Controller that shows a big-win or bonanza-win popup and then completes with Unit. Callers set
 * WinType, Amount, SlotState and optionally PopupFactory before starting it. OnInitialize builds
 * an Animator on the game frame pulse and a fallback popup factory. OnStart awaits ShowPopup only
 * for a nonzero WinType and then completes, and OnDispose disposes the Animator. ShowPopup
 * notifies the rate-us service, runs the win popup command, and bubbles a sharing event if the
 * user chose Share; if the slot is still showing wins, it waits a second and then adds a rate-us
 * controller.
 */
using System;
using System.Threading.Tasks;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Areas.MegaWin;
using SOLMETOR.Areas.PaymentPage;
using Core;
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Machines.Controllers.Popups.MegaWin;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Machines.UI.Popups.MegaWin;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.RateUs;

namespace SOLMETOR.Controllers.MegaWin
{
    public class MegaWinController : ControllerWithResultBase<Unit>
    {
        private readonly Evtero.Game _game;
        private readonly UIFactory _uiFactory;
        private readonly ControllerFactory _controllerFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly CommandFactory _commandFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly RenvatraAnalytics _analytics;
        private readonly IRateUsService _rateUsService;
        /// <summary>
        /// Created in OnInitialize, so OnDispose depends on initialization having run first.
        /// </summary>
        private Animator _animator;
        private readonly ShowWinPopupCommand _showWinPopup;
        public MegaWinController(Evtero.Game game, UIFactory uiFactory, ControllerFactory controllerFactory, IOverlayFactory overlayFactory, CommandFactory commandFactory,
            InvisibleOverlayFactory loadingOverlayFactory, RenvatraAnalytics analytics, IRateUsService rateUsService)
        {
            _game = game;
            _uiFactory = uiFactory;
            _controllerFactory = controllerFactory;
            _overlayFactory = overlayFactory;
            _commandFactory = commandFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _analytics = analytics;
            _rateUsService = rateUsService;
            // Resolved once here and reused by every ShowPopup call.
            _showWinPopup = _commandFactory.Get<ShowWinPopupCommand>();
        }

        public override bool HasFastInitialization => true;

        public bool Share { get; set; }

        public double Amount { get; set; }

        public WinType WinType { get; set; }

        public IMegaWinPopupFactory PopupFactory { get; set; }

        public SlotStateProvider SlotState { get; set; }

        protected override void OnInitialize()
        {
            _animator = new Animator(_game.FramePulse);
            // A factory assigned before initialization is kept; the default one is built only when
            // none was set.
            PopupFactory = PopupFactory ?? new DefaultMegaWinPopupFactory(_uiFactory);
        }

        /// <summary>
        /// Complete is called after the popup flow finishes, or immediately when WinType is its
        /// zero value.
        /// </summary>
        protected override async void OnStart()
        {
            if (WinType != 0)
            {
                await ShowPopup(WinType, Amount);
            }

            Complete(Unit.Nothing);
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            _animator.Dispose();
        }

        /// <summary>
        /// Any type other than BigWin takes the bonanza path. Both branches pass the Amount
        /// property to the command, while the sharing event uses the amount parameter. OnStart
        /// passes Amount as that parameter, so the two values match.
        /// </summary>
        async Task ShowPopup(WinType type, double amount)
        {
            OperationResult<MegaWinResult> res = default;

            if (type == WinType.BigWin)
            {
                await _rateUsService.BigWin();
                res = await _showWinPopup.ExecuteBigWin(ViewContext, StopToken, Amount);
            }
            else
            {
                await _rateUsService.BonanzaWin();
                res = await _showWinPopup.ExecuteBonanzaWin(ViewContext, StopToken, Amount, slotState: SlotState);
            }

            // Sharing happens only when the popup result completed with Share; the gift-sharing
            // event is wrapped and dispatched as a bubbling event.
            if (res.IsCompleted && res.Result == MegaWinResult.Share)
            {
                DispatchBubblingEvent(new SOLMETOR.Areas.MachineScreen.UnlockGame.BubblingEvent(new GiftSharingEvent(new MegaWinSharing(amount))));
                _analytics.TrackUI("/sharing/mega-win/share/");
            }

            // SlotState must be assigned before start, because it is read here for every popup
            // type.
            if (SlotState.State == BRITEVEX.Machines.Slots.Components.Infra.SlotState.ShowingWins)
            {
                try
                {
                    // Cancelling StopToken ends the one-second wait early, and the exception is
                    // swallowed, so the rate-us controller is still created after a stop.
                    await Task.Delay(1000, StopToken);
                }
                catch (OperationCanceledException)
                {
                }

                // ShowPopup returns only after this awaited task finishes, so OnStart calls
                // Complete after the rate-us step.
                await this.CreateAndAddController<SOLMETOR.Areas.RateUs.RateUsController, SOLMETOR.Areas.RateUs.RateUsResult>(_controllerFactory, _overlayFactory);

            }
        }
    }
}
