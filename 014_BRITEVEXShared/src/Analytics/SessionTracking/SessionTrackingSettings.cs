namespace BRITEVEX.Shared.Analytics.SessionTracking {
    using DynamicConfig;

    /// <summary>Конфигурационные параметры <see cref="SessionTrackingService"/>.</summary>
    public class SessionTrackingSettings {
        /// <summary>
        /// Sessions the tracking settings.
        /// </summary>
        /// <param name="dynamicConfig">The dynamic configuration.</param>
        public SessionTrackingSettings(IDynamicConfig dynamicConfig) {
            bool isSessionTrackingAllowed;
            // When TryGet fails, session tracking is allowed by default.
            if (!dynamicConfig.TryGet("session_tracking:allow_session_tracking", out isSessionTrackingAllowed)) {
                isSessionTrackingAllowed = true;
            }

            this.IsSessionTrackingAllowed = isSessionTrackingAllowed;
        }

        #region Свойства

        /// <summary>Разрешен сбор данных из универсальных ссылок.</summary>
        public readonly bool IsSessionTrackingAllowed;

        #endregion
    }
}
