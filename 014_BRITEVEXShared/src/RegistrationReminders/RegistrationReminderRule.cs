/*
 * Decides whether a registration reminder is due. The first reminder always is; later ones wait
 * for a cooldown in minutes, which uses a separate setting while the first run is recent.
 */
namespace BRITEVEX.Shared.RegistrationReminders
{
    using System;

    public class RegistrationReminderRule
    {
        #region Fields

        private readonly RegistrationReminderSettings _registrationReminderSettings;

        #endregion

        public RegistrationReminderRule(RegistrationReminderSettings registrationReminderSettings)
        {
            _registrationReminderSettings = registrationReminderSettings;
        }

        public bool ItIsTime(DateTime firstRunDate, DateTime? lastReminderTimeStamp, DateTime now)
        {
            if (!lastReminderTimeStamp.HasValue)
            {
                return true;
            }

            var daysFromLastRun = (now - firstRunDate).TotalDays;
            var minutesFromLastReminder = (now - lastReminderTimeStamp.Value).TotalMinutes;

            // For example, a first run 3 days ago with TheNewUserUpToDays at 7 selects
            // TheNewUserCoolDown; if that is 120 and the last reminder was 90 minutes ago, the
            // result is false.
            var reminderCoolDown = daysFromLastRun <= _registrationReminderSettings.TheNewUserUpToDays
                ? _registrationReminderSettings.TheNewUserCoolDown
                : _registrationReminderSettings.CoolDown;
            return minutesFromLastReminder >= reminderCoolDown;
        }
    }
}
