/*
 * Pre-login dialog event that passes the dialog type and the string ACTION_COMPLETED to its base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class PreLoginFbDialogActionCompleted : PreLoginFbDialogBase
    {
        public PreLoginFbDialogActionCompleted(FbDialogTypes type_id)
            : base(type_id, "ACTION_COMPLETED")
        {
        }
    }
}
