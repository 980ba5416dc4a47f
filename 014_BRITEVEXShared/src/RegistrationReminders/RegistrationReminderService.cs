/*
 * Decides whether a registration reminder may be shown and records when one was shown. For most
 * triggers, Approve combines an enabled check with RegistrationReminderRule timing.
 * UpdateTimeStamp notifies the server and stores the local time in a user setting, which later
 * Approve calls read back. WillDuplicateSharingReminder keeps a one-shot flag between a
 * share-triggered reminder and the next reminder that has no sharing.
 */
using System;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.RegistrationReminders.API;
using BRITEVEX.Shared.Settings;
using Communicator.Core;
using Core;

namespace BRITEVEX.Shared.RegistrationReminders
{
    public class RegistrationReminderService
    {
        private readonly SettingProperty<long> _lastReminderTimeStampProperty;
        private readonly GameSession _gameSession;
        private readonly GamerSettings _gamerSettings;
        private readonly RegistrationReminderApi _reminderApi;
        private readonly RegistrationReminderRule _registrationReminderRule;
        private readonly RegistrationReminderSettings _registrationReminderSettings;

        /// <summary>
        /// Set when the last checked reminder came from one of the five listed sharing types;
        /// cleared by the next check made with null.
        /// </summary>
        private bool _wasShownOnTryShare;

        /// <summary>
        /// Example: LevelUpSharing sets the flag and returns false; a following call with null
        /// clears it and returns true; a second null call then returns false. Any sharing type not
        /// listed clears the flag.
        /// </summary>
        public bool WillDuplicateSharingReminder(SharingBase sharing)
        {
            if (sharing == null && _wasShownOnTryShare)
            {
                _wasShownOnTryShare = false;
                return true;
            }

            _wasShownOnTryShare =
                sharing is BonusGameSharing ||
                sharing is SharingThroughSendingGifts ||
                sharing is NInRowSharing ||
                sharing is LevelUpSharing ||
                sharing is MegaWinSharing;
            return false;
        }

        public RegistrationReminderService(GameSession gameSession, GamerSettings gamerSettings, UserSettingsProvider provider,
            RegistrationReminderApi reminderApi, RegistrationReminderRule registrationReminderRule,
            RegistrationReminderSettings registrationReminderSettings)
        {
            _gameSession = gameSession;
            _reminderApi = reminderApi;
            _registrationReminderRule = registrationReminderRule;
            _registrationReminderSettings = registrationReminderSettings;
            _gamerSettings = gamerSettings;
            // Persisted under the key "LastReminderTimeStamp" with 0 as the default.
            _lastReminderTimeStampProperty = provider.GetProperty("LastReminderTimeStamp", 0L);
        }

        private DateTime? LastReminderTimeStamp
        {
            get
            {
                // Stored as DateTime ticks, with 0 meaning "never reminded": the getter maps 0 to
                // null, and the setter maps null back to 0.
                return _lastReminderTimeStampProperty.Value != 0 ? new DateTime(_lastReminderTimeStampProperty.Value) : (DateTime?)null;
            }
            set
            {
                _lastReminderTimeStampProperty.Value = value != null ? value.Value.Ticks : 0;
            }
        }

        /// <summary>
        /// Being async void, this cannot be awaited or observed by callers. Only AppException from
        /// the server call is caught, and in that case the local timestamp is still written.
        /// </summary>
        public async void UpdateTimeStamp()
        {
            try
            {
                await _reminderApi.UpdateReminderInfo();
            }
            catch (AppException ex)
            {
                Log.Warn("Couldn't send UPDATE_REMINDER_TS (can be skipped, it's not used on client)", ex);
            }
            // Local time, the same clock as the DateTime.Now that Approve passes to ItIsTime.
            LastReminderTimeStamp = DateTime.Now;
            Log.Info("Value last_reminder_ts was updated for the current user");
        }

        public bool Approve(RegistrationReminderTriggers trigger)
        {
            switch (trigger)
            {
                case RegistrationReminderTriggers.BackToLobbyFromMachine:
                case RegistrationReminderTriggers.FinishBonusGame:
                case RegistrationReminderTriggers.FinishFreeSpins:
                case RegistrationReminderTriggers.FiveInRow:
                case RegistrationReminderTriggers.LevelUp:
                    // ItIsTime receives the first run date, the last reminder time (null if none
                    // was ever recorded) and the current time.
                    return IsEnabled && _registrationReminderRule.ItIsTime(_gamerSettings.FirstRunDate, LastReminderTimeStamp, DateTime.Now);
                case RegistrationReminderTriggers.UserPurchaseCoins:
                    // Purchase reminders skip the timing rule and need only the enabled check.
                    return IsEnabled;
                default:
                    // Unlisted triggers are never approved.
                    return false;
            }
        }

        private bool IsEnabled
        {
            get
            {
                var loginMode = _gameSession.LoginMode;
                // All three conditions must hold: anonymous login, no associated account in the
                // settings, and the Reminders feature enabled for the session.
                return loginMode == LoginMode.Anonymous &&
                    !_registrationReminderSettings.IsAssociated &&
                    _gameSession.IsFeatureEnabled(GameFeature.Reminders);
            }
        }

        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("RegistrationReminderService");
    }
}
