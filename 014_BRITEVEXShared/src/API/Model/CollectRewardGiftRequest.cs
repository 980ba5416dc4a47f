/*
 * Authenticated request with a fixed cmd, a caller-set platform number and an app version string.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class CollectRewardGiftRequest : AuthenticatedRequestBase
    {
        public readonly string cmd = "COLLECT_REWARD_FOR_UPDATE";
        public int platform;
        public string app_version;
    }
}
