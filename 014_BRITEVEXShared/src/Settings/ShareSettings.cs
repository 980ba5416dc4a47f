/*
 * Decides whether the share checkbox starts checked. The decision uses how many times in a row it
 * was left unchecked, whether the user may publish, a cooldown, and a growing schedule of day
 * gaps. ShouldBeShareCheckboxSelected records the check time. SetSharingEnabled records the user's
 * choice, and TriggerCounter reads that check time, so the check should come before the choice.
 * Counters and dates persist through the user settings provider, while the thresholds come from
 * dynamic config or the defaults here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DynamicConfig;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Common.Model;
using Communicator.Core;
using Evtero.Ext;

namespace BRITEVEX.Shared.Settings
{
    public class ShareSettings
    {
        private readonly SettingProperty<bool> IsPublishEnabled;
        private readonly SettingProperty<int> TriggersCount;
        private readonly SettingProperty<long> CooldownTimestamp;
        private readonly SettingProperty<DateTime> LastUncheckDate;
        private readonly SettingProperty<int> LoginsIndex;

        /// <summary>
        /// The number of unchecks that must happen before the cooldown and day-gap rules apply.
        /// </summary>
        private int UncheckedConsecutiveTimes = 1;

        /// <summary>
        /// The value is in seconds and is compared against differences of Unix times.
        /// </summary>
        private long CooldownWithPublishRights = 86400; // 24h

        /// <summary>
        /// Day gaps indexed by LoginsIndex; once the index passes the end, the last gap repeats.
        /// </summary>
        private int[] DaysDiffWoPublish = new[] { 3, 6, 10 };
        private readonly ISocialNetwork _socialNetwork;
        private readonly GameSession _gameSession;
        private DateTime LastCheckDate;


        public ShareSettings(IDynamicConfig dynamicConfig, UserSettingsProvider provider, ISocialNetwork socialNetwork,
            GameSession gameSession)
        {
            IsPublishEnabled = provider.GetProperty("ShareSettingsIsPublishEnabled", false);
            TriggersCount = provider.GetProperty("ShareSettingsTriggersCount", 0);
            CooldownTimestamp = provider.GetProperty("ShareSettingsCooldownTimestamp", 0L);
            LastUncheckDate = provider.GetProperty("ShareSettingsLastUncheckDate", DateTime.MinValue);
            LoginsIndex = provider.GetProperty("ShareSettingsLoginsIndex", 0);
            _socialNetwork = socialNetwork;
            _gameSession = gameSession;
            int checks;
            if (dynamicConfig.TryGet("social:share_unchecked_consecutive_times", out checks))
            {
                UncheckedConsecutiveTimes = checks;
            }

            long cooldown;
            if (dynamicConfig.TryGet("social:share_cooldown_with_publish_rights", out cooldown))
            {
                CooldownWithPublishRights = cooldown;
            }

            System.Collections.Generic.List<object> list;
            if (dynamicConfig.TryGet("social:share_cooldown_days_wo_rights", out list))
            {
                // Each config entry is parsed through its string form; int.Parse throws on a
                // non-integer entry.
                DaysDiffWoPublish = list.Select(o => int.Parse(o.ToString())).ToArray();
            }
        }

        private bool IsPublishingEnabled
        {
            get { return IsPublishEnabled; }
            // A real change resets the cooldown, the day index, and the uncheck date to now, so
            // each mode starts its own rules fresh; writing the same value changes nothing.
            set
            {
                if (IsPublishEnabled != value)
                {
                    CooldownTimestamp.Value = 0;
                    LastUncheckDate.Value = DateTime.Now;
                    LoginsIndex.Value = 0;
                    IsPublishEnabled.Value = value;
                }
            }
        }

        public async Task<bool> ShouldBeShareCheckboxSelected()
        {
            LastCheckDate = DateTime.Now;
            // With the default threshold of 1, a TriggersCount of 0 returns true at once, with no
            // permission check.
            if (TriggersCount < UncheckedConsecutiveTimes)
            {
                return true;
            }

            IsPublishingEnabled = _gameSession.LoginMode == LoginMode.Facebook && await _socialNetwork.HasPermission(SocialNetworkPermission.Publication);
            if (IsPublishingEnabled)
            {
                // A CooldownTimestamp of 0 makes the difference huge, so the result is true. A
                // cooldown started 3600 seconds ago is under 86400, so the result is false.
                return (DateTime.Now.ToUnixTime() - CooldownTimestamp) >= CooldownWithPublishRights;
            }

            return CheckShareWoPublishRights();
        }

        public void SetSharingEnabled(bool wasSharingEnabled)
        {
            if (wasSharingEnabled)
            {
                // Checking the box clears all state, and LastUncheckDate.MinValue makes any
                // day-gap test pass.
                CooldownTimestamp.Value = 0;
                LastUncheckDate.Value = DateTime.MinValue;
                LoginsIndex.Value = 0;
                TriggersCount.Value = 0;
            }
            else
            {
                // An expired cooldown is cleared, so TriggerCounter can start a new one from now.
                if ((DateTime.Now.ToUnixTime() - CooldownTimestamp) >= CooldownWithPublishRights)
                {
                    CooldownTimestamp.Value = 0;
                }

                TriggerCounter();
            }
        }

        /// <summary>
        /// Runs as async void: SetSharingEnabled returns before the permission check and the writes
        /// after it finish.
        /// </summary>
        private async void TriggerCounter()
        {
            // Only the first uncheck of a run stamps the date, and the day gaps are counted from
            // that stamp.
            if (TriggersCount == 0)
            {
                LastUncheckDate.Value = DateTime.Now;
            }
            TriggersCount.Value += 1;

            if (TriggersCount.Value >= UncheckedConsecutiveTimes)
            {
                IsPublishingEnabled = _gameSession.LoginMode == LoginMode.Facebook && await _socialNetwork.HasPermission(SocialNetworkPermission.Publication);
                // The counter is clamped to the threshold, so it stays at the limit instead of
                // growing.
                TriggersCount.Value = UncheckedConsecutiveTimes;
                if (!IsPublishingEnabled)
                {
                    var lcd = LastCheckDate;

                    // Example: the gap at index 0 is 3 days and the last check came 4 days after
                    // the stored uncheck date. The date moves to that check time and the index
                    // becomes 1, so the next gap is 6 days.
                    if ((LastUncheckDate.Value.AddDays(DaysDiffWoPublishRights())) <= lcd)
                    {
                        LastUncheckDate.Value = lcd;
                        LoginsIndex.Value++;
                    }
                }
                else if (CooldownTimestamp == 0)
                {
                    CooldownTimestamp.Value = DateTime.Now.ToUnixTime();
                }
            }
        }

        private bool CheckShareWoPublishRights()
        {
            var now = DateTime.Now;
            return LastUncheckDate.Value.AddDays(DaysDiffWoPublishRights()) <= now;
        }

        private int DaysDiffWoPublishRights()
        {
            // Example with the default gaps: index 0 gives 3, index 1 gives 6, index 2 gives 10,
            // and index 5 also gives 10.
            if (LoginsIndex.Value >= DaysDiffWoPublish.Length)
            {
                return DaysDiffWoPublish[DaysDiffWoPublish.Length - 1];
            }

            return DaysDiffWoPublish[LoginsIndex.Value];
        }
    }
}
