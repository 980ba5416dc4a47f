/*
 * Extends the classic bottom panel with a bonus mode that routes the shared spin button and the
 * stop button to bonus events. Aggregator events switch the mode on and off. While it is on,
 * clicks raise BonusSpinClicked or BonusStopClicked, and HandleEvent returns false instead of
 * using base handling. Pressing one bonus button disables the other. A bonus response or a
 * completed bonus spin enables one again: a successful response enables stop, while a failed
 * response or a completed spin enables bonus spin.
 */
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.UI;
using SF.Common;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using AppSettings = BRITEVEX.Shared.Settings.AppSettings;
using Unit = Evtero.Unit;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1004 {
    internal class HeistBottomPanelComponent : ClassicBottomPanelComponent {
        protected ControlSwitch BonusControlSwitch;
        protected ControlSwitch ManualControlSwitch;
        protected ButtonControl BonusSpinButton;
        private bool _isBonusClick;

        public HeistBottomPanelComponent(Evtero.Game game, MachinesEventAggregator eventAggregator,
            BetManager betManager, AppSettings appSettings, GameSession gameSession, GamerSettings gamerSettings,
            AppEventAggregator appEventAggregator, SessionEventAggregator sessionEventAggregator, Navigator navigator,
            NavigationStack navigationStack) : base(game, eventAggregator, betManager, appSettings, gameSession,
            gamerSettings, appEventAggregator, sessionEventAggregator, navigator, navigationStack) {
        }
        protected override void OnInitialize() {
            base.OnInitialize();

            // The base switch is removed so that it is reached only through ManualControlSwitch,
            // which nests it with the bonus switch. Without this it would be listed twice.
            _controls.Remove(_controlSwitch);

            // Wraps the same physical spin button as the base panel, with its own up and disabled
            // states.
            BonusSpinButton = new ButtonControl(BottomPanel.SpinButton, "up_blank", "dis_blank");

            BonusControlSwitch = new ControlSwitch(BonusSpinButton, _stopButton);
            ManualControlSwitch = new ControlSwitch(_controlSwitch, BonusControlSwitch);
            _controls.Add(ManualControlSwitch);

            _eventAggregator.EnableBonusBottomPanel.WeakSubscribe(this, (h, d) => h.SubscribeToBonus());
            _eventAggregator.DisableBonusBottomPanel.WeakSubscribe(this, (h, d) => h.UnubscribeFromBonus());
            _eventAggregator.BonusResponseRecieved.WeakSubscribe(this, (h, d) => h.OnBonusResponceRecieved(d));
            _eventAggregator.BonusSpinComplete.WeakSubscribe(this, (h, d) => h.OnBonusSpinComplete(d));
            // A stop-process request runs the bonus stop handler directly with a null button, even
            // when bonus clicks are not subscribed.
            _eventAggregator.ProcessStopButtonClick.WeakSubscribe(this, (h, d) => h.BonusStopButtonClicked(null));
        }

        private void SubscribeToBonus() {
            // Normal spin clicks are detached before bonus clicks attach, so one press never fires
            // both paths.
            UnsubscribeFromSpinClicks();
            SubscribeToBonusClicks();
            BonusControlSwitch.Enable();
            BonusSpinButton.Enable();
        }

        private void UnubscribeFromBonus() {
            UnsubscribeFromBonusClicks();
            SubscribeToSpinClicks();
            _controlSwitch.Enable();
            _spinButton.Enable();
        }

        /// <summary>
        /// Bonus click handlers are detached before base shutdown. Otherwise they stay attached to
        /// the buttons.
        /// </summary>
        protected override void OnStop() {
            UnsubscribeFromBonusClicks();
            base.OnStop();
        }

        protected override void OnDispose() {
            BonusSpinButton.Dispose();
            base.OnDispose();
        }

        private void OnBonusResponceRecieved(bool isSucceed) {
            if (isSucceed) {
                _stopButton.Enable();
            } else {
                BonusSpinButton.Enable();
            }
        }

        /// <summary>
        /// On any key down, the control currently selected by the bonus switch is clicked if that
        /// switch is enabled. In bonus mode the event is then reported unhandled, and base handling
        /// is skipped.
        /// </summary>
        protected override bool HandleEvent(global::Core.Controllers.Infra.Events.IEvent e) {
            if (e is KeyDownEvent) {
                if (BonusControlSwitch.IsEnabled)
                    (BonusControlSwitch.Current as ButtonControl)?.Click();
            }
            return _isBonusClick ? false : base.HandleEvent(e);
        }
        private void OnBonusSpinComplete(bool isCompletedSuccessfully) {
            BonusSpinButton.Enable();
        }
        private void SubscribeToBonusClicks() {
            // The flag is read by HandleEvent to bypass base handling while bonus mode is active.
            _isBonusClick = true;
            BonusSpinButton.Clicked += BonusSpinButtonClicked;
            _stopButton.Clicked += BonusStopButtonClicked;
        }

        private void UnsubscribeFromBonusClicks() {
            _isBonusClick = false;
            BonusSpinButton.Clicked -= BonusSpinButtonClicked;
            _stopButton.Clicked -= BonusStopButtonClicked;
        }
        private void BonusSpinButtonClicked(IButtonControl obj) {
            // Stop stays disabled until a successful bonus response enables it.
            _stopButton.Disable();
            _eventAggregator.BonusSpinClicked.OnNext(Unit.Nothing);
        }

        /// <summary>
        /// Virtual so a derived panel can change the stop behaviour. It also runs with a null
        /// argument from the stop-process event.
        /// </summary>
        protected virtual void BonusStopButtonClicked(IButtonControl obj) {
            BonusSpinButton.Disable();
            _eventAggregator.BonusStopClicked.OnNext(Unit.Nothing);
        }
    }
}
