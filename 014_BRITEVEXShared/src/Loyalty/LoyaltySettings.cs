/*
 * Exposes four loyalty values as user setting properties taken from the provider, each under a key
 * starting with Loyalty. and with its own default: Bronze for both the current and the old status,
 * 0 for status points, and true for StatusChangeHandled.
 */
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Shared.Loyalty
{
    public class LoyaltySettings
    {
        public readonly SettingProperty<LoyaltyStatus> SocialStatus;
        public readonly SettingProperty<int> StatusPoints;
        public readonly SettingProperty<bool> StatusChangeHandled;
        public readonly SettingProperty<LoyaltyStatus> OldSocialStatus;

        public LoyaltySettings(UserSettingsProvider provider)
        {
            SocialStatus = provider.GetProperty<LoyaltyStatus>("Loyalty.SocialStatus", LoyaltyStatus.Bronze);
            StatusPoints = provider.GetProperty<int>("Loyalty.StatusPoints", 0);
            StatusChangeHandled = provider.GetProperty<bool>("Loyalty.StatusChangeHandled", true);
            OldSocialStatus = provider.GetProperty<LoyaltyStatus>("Loyalty.OldSocialStatus", LoyaltyStatus.Bronze);
        }
    }
}
