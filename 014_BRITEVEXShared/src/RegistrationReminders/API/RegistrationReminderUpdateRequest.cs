/*
 * Request payload whose cmd field names the UPDATE_REMINDER_TS server command; user_id and
 * session_id are inherited.
 */
using BRITEVEX.Shared.API.Model;

namespace BRITEVEX.Shared.RegistrationReminders.API
{
    public class RegistrationReminderUpdateRequest : AuthenticatedRequestBase
    {
        public readonly string cmd = "UPDATE_REMINDER_TS";
    }
}
