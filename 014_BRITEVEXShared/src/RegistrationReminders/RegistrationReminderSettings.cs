/*
 * Plain settings holder; setting IsAssociated to true makes RegistrationReminderService.IsEnabled
 * false, which blocks every trigger in Approve.
 */
namespace BRITEVEX.Shared.RegistrationReminders
{
    public class RegistrationReminderSettings
    {
        public int CoolDown { get; set; }

        public int TheNewUserUpToDays { get; set; }

        public int TheNewUserCoolDown { get; set; }

        public bool IsAssociated { get; set; }

        public object LastReminderTs { get; set; }
    }
}
