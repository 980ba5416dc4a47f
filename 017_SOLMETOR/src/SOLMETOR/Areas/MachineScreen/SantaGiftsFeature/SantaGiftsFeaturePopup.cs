/*
 * Drives a gift-picking popup that closes with _data.winAmount as its result. Init subscribes to
 * the gift click and sets the collect command. The first gift click unsubscribes, writes a value
 * into every gift slot and starts the win animation. Collecting waits for the hide animation
 * before closing.
 */
using System.Linq;
using SOLMETOR.Areas.MachineScreen.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1047;
using Ext.Popups.SantaGifts;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.UI;
using SF.Common.Utils;

namespace SOLMETOR.Areas.MachineScreen.SantaGiftsFeature {
    class SantaGiftsFeaturePopup : Popup<double> {
        private readonly SantaGifts _control;
        private readonly SantaGiftsDto _data;
        
        public SantaGiftsFeaturePopup(SantaGifts control, SantaGiftsDto data) : base(control, control.ContentManager) {
            _control = control;
            _data = data;
            Init();
        }

        public override void Accept() {}

        private void Init() {
            _control.OnGiftBtnClicked += OnGiftBtnClicked;
            _control.GetgiftCommand = OnGetGiftClicked;
        }

        private async void OnGetGiftClicked() {
            await _control.WaitHideAnimation();
            DoClose(_data.winAmount);
        }

        /// <summary>
        /// Removing the handler again after the click handler already did is harmless for C#
        /// events.
        /// </summary>
        protected override void Dispose(bool disposing) {
            _control.OnGiftBtnClicked -= OnGiftBtnClicked;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The picked gift shows the real multiplier, and the other slots draw from the choices
        /// with one copy of it removed. The loop ends when SetGiftValue returns false, so the
        /// control decides how many slots there are. For example, choices {2, 5, 10}, multiplier 5
        /// and giftId 1: slot 1 shows 5 × base, and the other slots draw from {2, 10}.
        /// </summary>
        private void OnGiftBtnClicked(int giftId) {
            // Unsubscribing first makes any later gift clicks do nothing.
            _control.OnGiftBtnClicked -= OnGiftBtnClicked;
            var choseCopy = _data.choices.ToList();
            choseCopy.Remove(_data.multiplier);
            var cycle = new CycleRandom<int>(choseCopy, 1);

            var notFinish = true;
            var i = 0;

            while (notFinish) {
                var currentMulti = i == giftId ? _data.multiplier : cycle.GetNext();
                notFinish = _control.SetGiftValue(i, (currentMulti * _data.giftBaseAmount).ToShortenedString());
                i++;
            }

            _control.DataModel.ResultWin = _data.winAmount.ToCommaSeparatedString();
            _control.StartWinAnimation(giftId);
        }
    }
}
