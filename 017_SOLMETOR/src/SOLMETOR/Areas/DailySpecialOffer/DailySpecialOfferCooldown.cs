/*
 * Decides when the daily special offer may show again, using a commit counter and a last-close
 * time stored in GamerSettings. Init chooses the current period from the counter. CommitClosePopup
 * advances the counter and records the time, and a successful purchase resets the counter.
 */
using System;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.DailySpecialOffer
{
    public class DailySpecialOfferCooldown
    {
        readonly GamerSettings _gamerSettings;
        int _currentPeriod;

        public DailySpecialOfferCooldown(GamerSettings gamerSettings)
        {
            _gamerSettings = gamerSettings;
        }

        /// <summary>
        /// Get is controller ready to show popup
        /// </summary>
        public bool IsReady
        {
            // A tick is 100 ns, so 36000000000 ticks make one hour and the period is measured in
            // hours. Before Init the period is 0, so only the last commit time is compared with
            // now.
            get { return _gamerSettings.DailySpecialOfferCooldownLastCommit.Value + _currentPeriod * 36000000000 /*3600*10000000*/ < DateTime.Now.Ticks; }
        }

        public void Init(int fistPeriod, int secondPeriod, int firstPeriodTimes)
        {
            if (_gamerSettings.DailySpecialOfferCooldownCommitsCount.Value >= 4)
                _gamerSettings.DailySpecialOfferCooldownCommitsCount.Value = 0;

            // With arguments 24, 72 and 3, counts 0 to 2 give 24 hours and count 3 gives 72. At
            // count 4 the check above resets the counter to 0, so the next period is 24 again.
            _currentPeriod = _gamerSettings.DailySpecialOfferCooldownCommitsCount.Value == firstPeriodTimes ? secondPeriod : fistPeriod;
        }

        public void CommitClosePopup()
        {
            _gamerSettings.DailySpecialOfferCooldownCommitsCount.Value += 1;
            _gamerSettings.DailySpecialOfferCooldownLastCommit.Value = DateTime.Now.Ticks;
        }

        public void CommitOpenPopup()
        {
        }

        public void CommitPurchase(bool result)
        {
            if (result)
                _gamerSettings.DailySpecialOfferCooldownCommitsCount.Value = 0;
        }
    }
}
