/*
 * Holds an in-memory flag that the email reminder controller sets once its popup has been handled.
 */
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Shared.EmailReminder
{
    public class EmailReminderSettings
    {
        public EmailReminderSettings(UserSettingsProvider settings)
        {
            
        }

        public bool HasSeenEmailReminderInSession { get; set; }
    }
}
