/*
 * Pre-login dialog event that passes the dialog type and the exact string IMPRESSION_SUCCCES to
 * its base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class PreLoginFbDialogImpressionSuccess : PreLoginFbDialogBase
    {
        public PreLoginFbDialogImpressionSuccess(FbDialogTypes type_id)
            : base(type_id, "IMPRESSION_SUCCCES")
        {
        }
    }
}
