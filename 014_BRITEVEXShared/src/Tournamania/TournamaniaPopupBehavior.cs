/*
 * Shows an iOS caution only when needed. The config flag and the platform check are read once, at
 * construction, and DisplayIosCaution runs the supplied callback only when both are true.
 */
using System;
using DynamicConfig;
using BRITEVEX.Shared.Common;
using SF.Common.Env;

namespace BRITEVEX.Shared.Tournamania
{
    public class TournamaniaPopupBehavior
    {
        private readonly bool _isShowAppleRules;
        private readonly bool _isIos;

        public TournamaniaPopupBehavior(IDynamicConfig dynamicConfig, IDeviceInfo deviceInfo)
        {
            // Because the flag is read only here, a later config change has no effect on an
            // instance that already exists.
            _isShowAppleRules = dynamicConfig.Get<bool>("tournamania:show_apple_rules");
            _isIos = deviceInfo.PlatformType == PlatformType.Ios;
        }

        public void DisplayIosCaution(Action showRule)
        {
            if (_isIos && _isShowAppleRules)
            {
                showRule();
            }
        }
    }
}
