/*
 * Decides when to offer a rate-us prompt by counting wins and balance gains in persisted user
 * settings and comparing them with thresholds that dynamic config can override. Each win method
 * goes through TriggerCounter, which bumps its counter only when the feature is on, the player is
 * not in a wait period and meets the minimum level, and then asks the private CanShowRateUs which
 * trigger fired. StartGame records the balance that BackToLobby and CanShowRateUs measure gains
 * against. RateUs stores the player's answer as a wait mode, and IsWaiting reads it and resets
 * every counter once the wait is over.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DynamicConfig;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Shared.RateUs
{
    public class RateUsService : IRateUsService
    {
        readonly SettingProperty<WaitMode> _waitModeProperty;
        readonly SettingProperty<bool> _isWasVersionRatedProperty;
        readonly SettingProperty<DateTime> _waitingDateProperty;
        readonly SettingProperty<int> _bigWinsProperty;
        readonly SettingProperty<int> _bonanzaWinsProperty;
        readonly SettingProperty<int> _bonanzaBonusWinsProperty;
        readonly SettingProperty<int> _tournamentWinsProperty;
        readonly SettingProperty<int> _higherBalanceOnbackToLobbyProperty;
        readonly LobbyApi _lobbyApi;
        readonly GameSession _gameSession;
        bool _isEnabled;
        double _startBalance;
        /// <summary>
        /// These defaults apply when the matching rate_us key is absent. For the counts passed to
        /// TriggerCounter or CheckTrigger, a value of 0 or less switches that trigger off.
        /// </summary>
        readonly int _minRateUsLevel = 7;
        readonly int _bigWinsCount = 2;
        readonly int _bonanzaWinsCount = 2;
        readonly int _bigOrBonanzaCount = 2;
        readonly int _bonanzaBonusWinsCount = 1;
        readonly int _tournamentWinsCount = 3;
        /// <summary>
        /// Despite the name, this is compared with the tournament rank in TournamentsWin: ranks up
        /// to this value count as wins.
        /// </summary>
        readonly int _tournamentWinsMinLevel = 5;
        readonly int _higherBalanceOnBackToLobbyCount = 5;
        readonly int _higherBalanceOnBackToLobbyPercentage = 50;
        readonly int _delayRateUsAfterCloseDays = 3;

        public RateUsService(UserSettingsProvider userSettings, UserPerVersionSettingsProvider userPerVersionSettings,
            LobbyApi lobbyApi, GameSession gameSession, IDynamicConfig dynamicConfig)
        {
            _lobbyApi = lobbyApi;
            _gameSession = gameSession;
            _isEnabled = false;
            _waitModeProperty = userSettings.GetProperty<WaitMode>("UserSettingsRateUsWaitMode", WaitMode.None);
            _isWasVersionRatedProperty = userPerVersionSettings.GetProperty<bool>("UserSettingsPerVersionRateUsWasRated", false);
            // The waiting date defaults to the current time, so a ForNewDate wait with no stored
            // date is already over.
            _waitingDateProperty = userSettings.GetProperty<DateTime>("UserSettingsRateUsWaitingDate", DateTime.Now);
            _bigWinsProperty = userSettings.GetProperty<int>("UserSettingsRateUsBigWin", 0);
            _bonanzaWinsProperty = userSettings.GetProperty<int>("UserSettingsRateUsBonanzaWin", 0);
            _bonanzaBonusWinsProperty = userSettings.GetProperty<int>("UserSettingsRateUsBonanzaBonusWins", 0);
            _tournamentWinsProperty = userSettings.GetProperty<int>("UserSettingsRateUsTournamentWins", 0);
            _higherBalanceOnbackToLobbyProperty = userSettings.GetProperty<int>("UserSettingsRateUsHigherBalanceOnBackToLobby", 0);

            // Each key overrides its default only when present, and temp is reused for every read.
            int temp;
            if (dynamicConfig.TryGet("rate_us:min_rate_us_level", out temp))
                _minRateUsLevel = temp;
            if (dynamicConfig.TryGet("rate_us:big_wins_count", out temp))
                _bigWinsCount = temp;
            if (dynamicConfig.TryGet("rate_us:bonanza_wins_count", out temp))
                _bonanzaWinsCount = temp;
            if (dynamicConfig.TryGet("rate_us:bonanza_or_big_wins_count", out temp))
                _bigOrBonanzaCount = temp;
            if (dynamicConfig.TryGet("rate_us:bonanza_bonus_wins_count", out temp))
                _bonanzaBonusWinsCount = temp;
            if (dynamicConfig.TryGet("rate_us:tournament_wins_count", out temp))
                _tournamentWinsCount = temp;
            if (dynamicConfig.TryGet("rate_us:tournament_wins_level", out temp))
                _tournamentWinsMinLevel = temp;
            if (dynamicConfig.TryGet("rate_us:higher_balance_lobby_count", out temp))
                _higherBalanceOnBackToLobbyCount = temp;
            if (dynamicConfig.TryGet("rate_us:higher_balance_lobby_percentage", out temp))
                _higherBalanceOnBackToLobbyPercentage = temp;
            if (dynamicConfig.TryGet("rate_us:delay_after_close_days", out temp))
                _delayRateUsAfterCloseDays = temp;
        }

        /// <summary>
        /// If a reason already holds, or a pending answer is being reported, that reason is
        /// returned without counting. Otherwise the counter is bumped and the check is run again.
        /// Example: big wins threshold 2, counter at 1, level 8 against a minimum of 7, nothing
        /// else pending: the first check gives None, the counter becomes 2, and the second check
        /// returns BigWins.
        /// </summary>
        RateUsReason TriggerCounter(SettingProperty<int> counter, int controlValue)
        {
            var reason = CanShowRateUs(_gameSession);
            if (reason != RateUsReason.None)
                return reason;
            if (controlValue <= 0 || IsWaiting)
                return RateUsReason.None;
            if (_gameSession.UserInfo.level < _minRateUsLevel)
                return RateUsReason.None;
            counter.Value += 1;
            return CanShowRateUs(_gameSession);
        }

        /// <summary>
        /// Fires once the counter reaches the threshold, and keeps firing while it stays at or
        /// above it.
        /// </summary>
        bool CheckTrigger(SettingProperty<int> counter, int controlValue)
        {
            return controlValue > 0 && counter >= controlValue;
        }

        /// <summary>
        /// No await is used, so each of these runs synchronously and returns an already-completed
        /// task.
        /// </summary>
        public async Task<RateUsReason> BigWin()
        {
            return TriggerCounter(_bigWinsProperty, _bigWinsCount);
        }

        public async Task<RateUsReason> BonanzaWin()
        {
            return TriggerCounter(_bonanzaWinsProperty, _bonanzaWinsCount);
        }

        public async Task<RateUsReason> SpinOfFortuneWin()
        {
            return TriggerCounter(_bonanzaBonusWinsProperty, _bonanzaBonusWinsCount);
        }

        /// <summary>
        /// With the default of 5, rank 3 counts as a win. Rank 7 does not count, but any other
        /// pending reason is still returned.
        /// </summary>
        public async Task<RateUsReason> TournamentsWin(HistoryItemLight winInfo)
        {
            if (winInfo.rank <= _tournamentWinsMinLevel)
                return TriggerCounter(_tournamentWinsProperty, _tournamentWinsCount);

            return CanShowRateUs(_gameSession);
        }

        /// <summary>
        /// With no session, _startBalance stays at its previous value, which is 0 at first, and
        /// that makes every gain read as 0%.
        /// </summary>
        public async void StartGame()
        {
            if (_gameSession != null)
                _startBalance = _gameSession.Balance;
        }

        /// <summary>
        /// Returning with a big enough gain counts toward the streak, while anything less resets
        /// it. The counter therefore tracks consecutive gainful returns to the lobby.
        /// </summary>
        public async Task<RateUsReason> BackToLobby()
        {
            // The server keeps the coupon the popup gave until its collect interval ends.
            if (_gameSession.UserInfo.RateUsStatus == RateUsStatusStatus.CollectIntervalNotExpired)
                return RateUsReason.RateUsOpenedWithCoupon;
            var currentBalance = _gameSession.Balance;
            // Example: start 1000, now 1500 gives 100 × 500 / 1000 = 50%, which meets the default
            // 50. A start balance of 0 always gives 0%.
            var percentage =
                100 * ((_startBalance > 0) ? (currentBalance - _startBalance) / _startBalance : 0);
            if (percentage >= _higherBalanceOnBackToLobbyPercentage)
                return TriggerCounter(_higherBalanceOnbackToLobbyProperty, _higherBalanceOnBackToLobbyCount);

            _higherBalanceOnbackToLobbyProperty.Value = 0;

            return RateUsReason.None;
        }

        /// <summary>
        /// Re-reads the feature flag on every access, and a disabled feature counts as waiting.
        /// ForEver always waits. ForNewVersion waits while the rated flag is set. ForNewDate waits
        /// until the stored date passes. When a set mode no longer holds, Reset clears every
        /// counter and the mode, so reading this property can write settings.
        /// </summary>
        bool IsWaiting
        {
            get
            {
                _isEnabled = _gameSession.IsFeatureEnabled(GameFeature.RateUs);
                if (!_isEnabled)
                    return true;

                if (_waitModeProperty != WaitMode.None )
                {
                    if (_waitModeProperty == WaitMode.ForEver ||
                        _waitModeProperty == WaitMode.ForNewVersion && _isWasVersionRatedProperty ||
                        _waitModeProperty == WaitMode.ForNewDate && DateTime.Now < _waitingDateProperty.Value)
                        return true;

                    Reset();
                    return false;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Checks triggers in a fixed priority: BigWins, BonanzaWins, TournamentsWins,
        /// SpinOfFortune, BackToLobbyBalance, then the combined count. It relies on _isEnabled,
        /// which the IsWaiting read at its start has just refreshed.
        /// </summary>
        RateUsReason CanShowRateUs(GameSession gameSession)
        {
            // While waiting on the player's answer to the popup, the answer is reported: a close
            // (End_ButMayRetry) as Ignored, stars (End, End_ButRetryLater) as UserDidChoice.
            if (IsWaiting)
                return !_isEnabled ? RateUsReason.None
                    : _waitModeProperty == WaitMode.ForNewDate ? RateUsReason.Ignored : RateUsReason.UserDidChoice;

            if (gameSession.UserInfo.level < _minRateUsLevel)
                return RateUsReason.None;

            var balanceTriggerActive = false;
            // The balance trigger is armed only when the streak exactly equals its count, and is
            // then re-checked against the current balance. Example: count 5, streak 5, start 1000,
            // now 1400 gives 40%, which is below 50, so the streak is reset to 0.
            if (_higherBalanceOnBackToLobbyCount > 0 && _higherBalanceOnbackToLobbyProperty.Value == _higherBalanceOnBackToLobbyCount)
            {
                var currentBalance = gameSession.Balance;
                var percentage =
                    100 * ((_startBalance > 0) ? (currentBalance - _startBalance) / _startBalance : 0);
                balanceTriggerActive = percentage >= _higherBalanceOnBackToLobbyPercentage;
                if (!balanceTriggerActive)
                    _higherBalanceOnbackToLobbyProperty.Value = 0;
            }

            if (CheckTrigger(_bigWinsProperty, _bigWinsCount))
                return RateUsReason.BigWins;

            if (CheckTrigger(_bonanzaWinsProperty, _bonanzaWinsCount))
                return RateUsReason.BonanzaWins;

            if (CheckTrigger(_tournamentWinsProperty, _tournamentWinsCount))
                return RateUsReason.TournamentsWins;

            if (CheckTrigger(_bonanzaBonusWinsProperty, _bonanzaBonusWinsCount))
                return RateUsReason.SpinOfFortune;

            if (balanceTriggerActive)
                return RateUsReason.BackToLobbyBalance;

            // Example with the default of 2: one big win plus one bonanza win gives 1 + 1 = 2,
            // which fires even though neither reached its own threshold of 2.
            if (_bigWinsProperty.Value + _bonanzaWinsProperty.Value >= _bigOrBonanzaCount)
                return RateUsReason.BigWinsAndBonanzaWins;

            return RateUsReason.None;
        }

        /// <summary>
        /// Unlike the private overload, which reports the player's pending answer, this returns
        /// None for the whole wait period.
        /// </summary>
        public async Task<RateUsReason> CanShowRateUs()
        {
            if (IsWaiting)
                return RateUsReason.None;

            return CanShowRateUs(_gameSession);
        }

        /// <summary>
        /// Clears all counters and the wait, but leaves the per-version rated flag as it is.
        /// </summary>
        void Reset()
        {
            _bigWinsProperty.Value = 0;
            _bonanzaWinsProperty.Value = 0;
            _bonanzaBonusWinsProperty.Value = 0;
            _tournamentWinsProperty.Value = 0;
            _higherBalanceOnbackToLobbyProperty.Value = 0;
            _waitModeProperty.Value = WaitMode.None;
            _waitingDateProperty.Value = DateTime.Now;
        }

        /// <summary>
        /// Records the player's answer. ForNewDate waits _delayRateUsAfterCloseDays from now (with
        /// the default of 3, a close on day D waits until D+3 at the same time). ForNewVersion
        /// marks this version as rated. Values not listed leave the settings unchanged.
        /// </summary>
        public void RateUs(WaitMode mode)
        {
            switch (mode)
            {
                case WaitMode.None:
                    _waitModeProperty.Value = WaitMode.None;
                    break;
                case WaitMode.ForEver:
                    _waitModeProperty.Value = WaitMode.ForEver;
                    break;
                case WaitMode.ForNewDate:
                    _waitModeProperty.Value = WaitMode.ForNewDate;
                    _waitingDateProperty.Value = DateTime.Now.AddDays(_delayRateUsAfterCloseDays);
                    break;
                case WaitMode.ForNewVersion:
                    _waitModeProperty.Value = WaitMode.ForNewVersion;
                    _isWasVersionRatedProperty.Value = true;
                    break;
            }
        }
    }
}
