/*
 * Binds the ten session tracking values to application settings, each registered under a prefixed
 * key with a null default. SessionTrackingService writes these settings when data arrives or when
 * values are set or removed, and reads them back when filling authentication requests.
 */
namespace BRITEVEX.Shared.Analytics.SessionTracking {
    using BRITEVEX.Shared.Settings;

    /// <summary>
    /// Class encapsulates all session tracking settings in common place.
    /// </summary>
    public class SessionTrackingParameters {
        #region Public Properties

        public readonly SettingProperty<string> Ch;

        public readonly SettingProperty<string> Src;

        public readonly SettingProperty<string> Cmp;

        public readonly SettingProperty<string> Afp;

        public readonly SettingProperty<string> Crt;

        public readonly SettingProperty<string> P1;

        public readonly SettingProperty<string> P2;

        public readonly SettingProperty<string> P3;

        public readonly SettingProperty<string> Link;

        public readonly SettingProperty<string> LinkType;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Each key goes through AddPrefix and is registered with a null default, so Keys.ChKey
        /// becomes the setting name SessionTracking_ch.
        /// </summary>
        public SessionTrackingParameters(ApplicationSettingsProvider provider) {
            this.Ch = provider.GetProperty<string>(this.AddPrefix(Keys.ChKey), null);
            this.Src = provider.GetProperty<string>(this.AddPrefix(Keys.SrcKey), null);
            this.Cmp = provider.GetProperty<string>(this.AddPrefix(Keys.CmpKey), null);
            this.Afp = provider.GetProperty<string>(this.AddPrefix(Keys.AfpKey), null);
            this.Crt = provider.GetProperty<string>(this.AddPrefix(Keys.CrtKey), null);
            this.P1 = provider.GetProperty<string>(this.AddPrefix(Keys.P1Key), null);
            this.P2 = provider.GetProperty<string>(this.AddPrefix(Keys.P2Key), null);
            this.P3 = provider.GetProperty<string>(this.AddPrefix(Keys.P3Key), null);
            this.Link = provider.GetProperty<string>(this.AddPrefix(Keys.Link), null);
            this.LinkType = provider.GetProperty<string>(this.AddPrefix(Keys.LinkType), null);
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// True when all eight campaign values ch through p3 are null or empty; Link and LinkType
        /// are not part of this check, and FillAuthenticationRequest tests them separately.
        /// </summary>
        public bool IsAllEmpty() {
            return string.IsNullOrEmpty(this.Ch.Value)
                   && string.IsNullOrEmpty(this.Src.Value)
                   && string.IsNullOrEmpty(this.Cmp)
                   && string.IsNullOrEmpty(this.Afp)
                   && string.IsNullOrEmpty(this.Crt)
                   && string.IsNullOrEmpty(this.P1)
                   && string.IsNullOrEmpty(this.P2)
                   && string.IsNullOrEmpty(this.P3);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Joins with an underscore, so "p1" gives "SessionTracking_p1"; changing this format
        /// changes every setting name, and values written under the old names would no longer be
        /// read.
        /// </summary>
        private string AddPrefix(string key) {
            return string.Format("{0}_{1}", Keys.SessionTrackingKey, key);
        }
        #endregion
    }
}
