/*
 * Decides whether a like-us prompt may be shown and which event earned it. Each event method (spin
 * wins, tournament wins, lobby returns with a grown balance, gift page visits) bumps a persisted
 * counter through TriggerCounter. TriggerCounter then asks CanShowLikeUs for the first counter
 * that has reached its configured threshold. IsWaiting gates everything: if the feature is off,
 * the login is not FacebookCode, or a dismissal cooldown is active, no reason is returned. Wait
 * records a dismissal and its cooldown. StartGame must run before BackToLobby so balance growth
 * has a baseline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicConfig;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.RateUs;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Shared.LikeUs
{
    public class LikeUsService : ILikeUsService
    {
        private readonly SettingProperty<WaitMode> _waitModeProperty;
        private readonly SettingProperty<DateTime> _waitingDateProperty;
        private readonly GameSession _gameSession;
        private readonly ISocialNetwork _socialNetwork;
        private readonly IRateUsService _rateUsService;
        private readonly SettingProperty<int> _spinOfFortuneWinsProperty;
        private readonly SettingProperty<int> _tournamentWinsProperty;
        private readonly SettingProperty<int> _higherBalanceOnbackToLobbyProperty;
        private readonly SettingProperty<int> _giftsCollectedPageProperty;
        private readonly SettingProperty<int> _delaysIndex;

        private bool _isEnabled;
        /// <summary>
        /// Set by StartGame and kept only in memory, so it is 0 until StartGame runs. While it is
        /// 0, every balance growth reads as 0 percent.
        /// </summary>
        private double _startBalance;

        // Config settings
        private readonly int _minLikeUsLevel = 4;
        /// <summary>
        /// The constructor replaces these defaults with any dynamic config value it finds. A
        /// threshold of 0 or less disables that trigger, because CheckTrigger, TriggerCounter and
        /// the balance check all require a positive value.
        /// </summary>
        private readonly int _spinOfFortuneWinsCount = 1;
        private readonly int _tournamentWinsCount = 1;
        private readonly int _tournamentWinsMinLevel = 5;
        private readonly int _higherBalanceOnBackToLobbyCount = 5;
        private readonly int _higherBalanceOnBackToLobbyPercentage = 50;
        private readonly int _giftsCollectPageCount = 1;
        /// <summary>
        /// Cooldown in days after each dismissal, indexed by the persisted _delaysIndex. With these
        /// defaults the first three dismissals wait 7 days and the fourth and later wait 14.
        /// </summary>
        private int[] _likeUsCloseDelays = {7, 7, 7, 14};

        public LikeUsService(UserSettingsProvider userSettings, GameSession gameSession, ISocialNetwork socialNetwork,
                             IDynamicConfig dynamicConfig, IRateUsService rateUsService)
        {
            _gameSession = gameSession;
            _socialNetwork = socialNetwork;
            _rateUsService = rateUsService;

            // Each setting is read with the value used when nothing has been saved yet.
            _waitModeProperty = userSettings.GetProperty("UserSettingsLikeUsWaitMode", WaitMode.None);
            _waitingDateProperty = userSettings.GetProperty("UserSettingsLikeUsWaitingDate", DateTime.Now);
            _spinOfFortuneWinsProperty = userSettings.GetProperty("UserSettingsLikeUsSpinOfFortuneWins", 0);
            _tournamentWinsProperty = userSettings.GetProperty("UserSettingsLikeUsTournamentWins", 0);
            _higherBalanceOnbackToLobbyProperty = userSettings.GetProperty("UserSettingsLikeUsHigherBalanceOnBackToLobby", 0);
            _giftsCollectedPageProperty = userSettings.GetProperty("UserSettingsLikeUsGiftsCollectedPage", 0);
            _delaysIndex = userSettings.GetProperty("UserSettingsLikeUsDelaysIndex", 0);

            int intVal;

            // Each TryGet overrides a default only when the key is present, so a missing key keeps
            // the field initializer's value.
            if (dynamicConfig.TryGet("like_us:min_like_us_level", out intVal))
            {
                _minLikeUsLevel = intVal;
            }

            if (dynamicConfig.TryGet("like_us:spin_of_fortune_wins_count", out intVal))
            {
                _spinOfFortuneWinsCount = intVal;
            }

            if (dynamicConfig.TryGet("like_us:tournament_wins_count", out intVal))
            {
                _tournamentWinsCount = intVal;
            }

            if (dynamicConfig.TryGet("like_us:tournament_wins_level", out intVal))
            {
                _tournamentWinsMinLevel = intVal;
            }

            if (dynamicConfig.TryGet("like_us:higher_balance_lobby_count", out intVal))
            {
                _higherBalanceOnBackToLobbyCount = intVal;
            }

            if (dynamicConfig.TryGet("like_us:higher_balance_lobby_percentage", out intVal))
            {
                _higherBalanceOnBackToLobbyPercentage = intVal;
            }

            if (dynamicConfig.TryGet("like_us:gifts_collected_page", out intVal))
            {
                _giftsCollectPageCount = intVal;
            }

            List<object> @object;

            if (dynamicConfig.TryGet("like_us:like_us_cooldowns", out @object))
            {
                // Each list element is turned to text and parsed as an int, so numbers and numeric
                // strings both become day counts.
                _likeUsCloseDelays = @object.Select(o => int.Parse(o.ToString())).ToArray();
            }
        }

        /// <summary>
        /// True when the threshold is positive and the counter has reached it. With a threshold of
        /// 2, a counter of 2 or 3 triggers and 1 does not.
        /// </summary>
        private bool CheckTrigger(SettingProperty<int> counter, int controlValue)
        {
            return controlValue > 0 && (counter < controlValue ? false : true);
        }

        private async System.Threading.Tasks.Task<LikeUsReason> TriggerCounter(SettingProperty<int> counter, int controlValue)
        {
            // If a reason is already due, it is returned without counting this event, so counters
            // stop growing while a prompt is pending.
            var state = await CanShowLikeUs(_gameSession);

            if (state != LikeUsReason.None)
            {
                return state;
            }

            if (controlValue <= 0 || await IsWaiting())
            {
                return LikeUsReason.None;
            }

            if (_gameSession.UserInfo.level < _minLikeUsLevel)
            {
                return LikeUsReason.None;
            }

            // The increment is saved through the setting, then the state is re-evaluated so a
            // counter that just reached its threshold is reported.
            counter.Value++;

            return await CanShowLikeUs(_gameSession);
        }

        public async System.Threading.Tasks.Task<LikeUsReason> SpinOfFortuneWin()
        {
            return await TriggerCounter(_spinOfFortuneWinsProperty, _spinOfFortuneWinsCount);
        }

        public async System.Threading.Tasks.Task<LikeUsReason> TournamentsWin(HistoryItemLight winInfo)
        {
            // Only wins whose rank is at or below _tournamentWinsMinLevel are counted. With the
            // default 5, ranks 1 to 5 count, and rank 6 just reports the current state.
            if (winInfo.rank <= _tournamentWinsMinLevel)
            {
                return await TriggerCounter(_tournamentWinsProperty, _tournamentWinsCount);
            }

            return await CanShowLikeUs(_gameSession);
        }

        public async System.Threading.Tasks.Task<LikeUsReason> BackToLobby()
        {
            // whether balance is higher in procents
            double startBonus = _gameSession.Balance;
            // Growth since StartGame, in percent. With a start of 1000, a balance of 1600 gives
            // 60, which meets the default 50 and is counted. A balance of 1400 gives 40, which
            // clears the streak and returns None.
            var percentage = 100 * (_startBalance > 0 ? (startBonus - _startBalance) / _startBalance : 0);

            if (percentage < _higherBalanceOnBackToLobbyPercentage)
            {
                _higherBalanceOnbackToLobbyProperty.Value = 0;

                return LikeUsReason.None;
            }

            return await TriggerCounter(_higherBalanceOnbackToLobbyProperty, _higherBalanceOnBackToLobbyCount);
        }

        public async System.Threading.Tasks.Task<LikeUsReason> GiftsCollectPage()
        {
            return await TriggerCounter(_giftsCollectedPageProperty, _giftsCollectPageCount);
        }

        public void StartGame()
        {
            if (_gameSession != null)
            {
                _startBalance = _gameSession.Balance;
            }
        }

        public async System.Threading.Tasks.Task<LikeUsReason> CanShowLikeUs()
        {
            if (await IsWaiting())
            {
                return LikeUsReason.None;
            }

            return await CanShowLikeUs(_gameSession);
        }

        private async System.Threading.Tasks.Task<LikeUsReason> CanShowLikeUs(GameSession gameSession)
        {
            if (await IsWaiting())
            {
                return LikeUsReason.None;
            }

            if (gameSession.UserInfo.level < _minLikeUsLevel)
            {
                return LikeUsReason.None;
            }

            var isHigherBalance = false;

            // whether user already have on min count a big Enough balance at the back to lobby event
            // then, when balance is lower - drop counter for this event
            if (_higherBalanceOnBackToLobbyCount > 0 &&
                _higherBalanceOnbackToLobbyProperty.Value == _higherBalanceOnBackToLobbyCount)
            {
                var bonus = gameSession.Balance;
                isHigherBalance = 100 * (_startBalance > 0 ? (bonus - _startBalance) / _startBalance : 0) >=
                                 _higherBalanceOnBackToLobbyPercentage;
                if (!isHigherBalance)
                {
                    _higherBalanceOnbackToLobbyProperty.Value = 0;
                }
            }

            // The order of these checks sets priority when several triggers are met: spin wins,
            // tournament wins, balance growth, then gift page visits.
            if (CheckTrigger(_spinOfFortuneWinsProperty, _spinOfFortuneWinsCount))
            {
                return LikeUsReason.SpinOfFortuneWins;
            }

            if (CheckTrigger(_tournamentWinsProperty, _tournamentWinsCount))
            {
                return LikeUsReason.TournamentsWins;
            }

            if (isHigherBalance)
            {
                return LikeUsReason.BackToLobbyBalance;
            }

            if (CheckTrigger(_giftsCollectedPageProperty, _giftsCollectPageCount))
            {
                return LikeUsReason.GiftsCollectPage;
            }

            return LikeUsReason.None;
        }

        /// <summary>
        /// Clears all counters and the wait state but keeps _delaysIndex, so each later dismissal
        /// moves further along the cooldown list.
        /// </summary>
        private void Reset()
        {
            _spinOfFortuneWinsProperty.Value = 0;
            _tournamentWinsProperty.Value = 0;
            _higherBalanceOnbackToLobbyProperty.Value = 0;
            _giftsCollectedPageProperty.Value = 0;
            _waitModeProperty.Value = WaitMode.None;
            _waitingDateProperty.Value = DateTime.Now;
        }

        private async System.Threading.Tasks.Task<bool> IsWaiting()
        {
            // Recomputed on every call, so a change to the feature flag or the login mode applies
            // at once. A disabled feature counts as waiting, which suppresses every reason.
            _isEnabled = _gameSession.IsFeatureEnabled(GameFeature.LikeUsFacebook) &&
                         _gameSession.LoginMode == Communicator.Core.LoginMode.FacebookCode;

            if (_isEnabled == false)
            {
                return true;
            }

            // ForEver blocks permanently, and ForNewDate blocks until the stored date. Once that
            // date has passed, or for any other non-None mode, Reset runs and counting starts
            // fresh.
            if ((WaitMode) _waitModeProperty != WaitMode.None)
            {
                if ((WaitMode) _waitModeProperty == WaitMode.ForEver ||
                    ((WaitMode) _waitModeProperty == WaitMode.ForNewDate && DateTime.Now < _waitingDateProperty.Value))
                {
                    return true;
                }

                Reset();

                return false;
            }

            return false;
        }

        /// <summary>
        /// Only ForNewDate schedules a date and advances the cooldown index. None clears the mode
        /// without touching the counters.
        /// </summary>
        public void Wait(WaitMode mode)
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
                    // The delay is read before the index is incremented, so the first dismissal
                    // uses the list's first entry.
                    _waitingDateProperty.Value = DateTime.Now.AddDays(DelayBeforeNextShow());
                    _delaysIndex.Value += 1;
                    break;
            }
        }

        private int DelayBeforeNextShow()
        {
            // Past the end of the list the last entry repeats. With the defaults, a fifth
            // dismissal at index 4 again waits 14 days.
            if (_delaysIndex.Value >= _likeUsCloseDelays.Length)
            {
                return _likeUsCloseDelays[_likeUsCloseDelays.Length - 1];
            }

            return _likeUsCloseDelays[_delaysIndex.Value];
        }
    }
}
