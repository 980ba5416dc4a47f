/*
 * Extends the base app settings with two persisted properties: a welcome-bonus flag that defaults
 * to false, and the last seen social-network user id. IsUserSnIdChanged compares an id with the
 * stored one and then always stores it.
 */
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.Settings
{
    public class ClassicAppSettings : AppSettings
    {
        public readonly SettingProperty<bool> IsWelcomeBonusCollected;

        public readonly SettingProperty<string> LastUserSnId;

        public ClassicAppSettings(ApplicationSettingsProvider provider, ApplicationSecureSettingsProvider applicationSecureSettingsProvider)
            : base(provider, applicationSecureSettingsProvider)
        {
            IsWelcomeBonusCollected = provider.GetProperty("IsWelcomeBonusCollected", false);
            LastUserSnId = provider.GetProperty<string>("LastUserSnId");
        }

        public bool IsUserSnIdChanged(string current)
        {
            // Gives false when nothing is stored yet. For example, stored null with current "a"
            // gives false, and a later "b" then gives true.
            var result = LastUserSnId.Value != null && current != LastUserSnId.Value;
            LastUserSnId.Value = current;
            return result;
        }
    }
}
