/*
 * Pre-login dialog event that passes the dialog type and the action string ACTION_CANCEL to its
 * base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class PreLoginFbDialogActionCancel : PreLoginFbDialogBase
    {
        public PreLoginFbDialogActionCancel(FbDialogTypes type_id)
            : base(type_id, "ACTION_CANCEL")
        {
        }
    }
}
