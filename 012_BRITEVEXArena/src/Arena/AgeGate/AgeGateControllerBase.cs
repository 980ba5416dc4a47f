using System;
using DynamicConfig;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Arena.Arena.AgeGate
{
    /// <summary>
    /// The age check run before login, on the config's age_gate rules: an age under the minimum is
    /// counted in the app settings, blocks the next try for the wait hours, and blocks for good once
    /// the count reaches the maximum. With the gate disabled access is granted at once; a game shows
    /// the check by deriving its gate from this and registering it in this one's place.
    /// </summary>
    public class AgeGateControllerBase : ControllerWithResultBase<AgeGateResult>
    {
        private readonly IDynamicConfig _config;
        private readonly SettingProperty<int> _validateCount;
        private readonly SettingProperty<long> _validateDate;

        public AgeGateControllerBase(IDynamicConfig config, ApplicationSettingsProvider settingsProvider)
        {
            _config = config;
            _validateCount = settingsProvider.GetProperty<int>("AppSettingsAgeGateValidateCount");
            _validateDate = settingsProvider.GetProperty<long>("AppSettingsAgeGateValidateDate");
        }

        protected bool IsEnabled
        {
            get
            {
                bool enabled;
                return _config.TryGet(ConfigConstants.AgeGate_IsEnabled, out enabled) && enabled;
            }
        }

        protected bool IsBanned
        {
            get
            {
                int maxCount;
                return _config.TryGet(ConfigConstants.AgeGate_MaxCount, out maxCount) && _validateCount.GetValueOrDefault() >= maxCount;
            }
        }

        /// <summary>
        /// The time left before the next try; zero when none is blocked.
        /// </summary>
        protected TimeSpan WaitLeft
        {
            get
            {
                int waitHours;
                if (!_validateDate.HasValue || !_config.TryGet(ConfigConstants.AgeGate_WaitHours, out waitHours))
                {
                    return TimeSpan.Zero;
                }

                var left = new DateTime(_validateDate.Value).AddHours(waitHours) - DateTime.Now;
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        /// <summary>
        /// An age at or over the minimum grants access; a lower one is counted and denies it.
        /// </summary>
        protected void Validate(int age)
        {
            int minAge;
            _config.TryGet(ConfigConstants.AgeGate_MinAgeYears, out minAge);
            if (age >= minAge)
            {
                Complete(AgeGateResult.AccessGranted);
                return;
            }

            _validateCount.Value = _validateCount.GetValueOrDefault() + 1;
            _validateDate.Value = DateTime.Now.Ticks;
            Complete(AgeGateResult.AccessDenied);
        }

        protected override void OnInitialize()
        {
        }

        protected override void OnStart()
        {
            if (!IsEnabled)
            {
                Complete(AgeGateResult.AccessGranted);
            }
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }
    }
}
