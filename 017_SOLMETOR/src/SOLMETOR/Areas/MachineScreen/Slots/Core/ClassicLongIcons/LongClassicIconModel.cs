/*
 * Icon model that returns no scene object, normal or blurred, for the special gap indices of tall
 * icons, and defers to the classic model for every other icon index.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons {
    internal class LongClassicIconModel : ClassicIconModel {
        /// <summary>
        /// Holds one SpecialGap per configured long icon, and a duplicate entry doesn't change the
        /// Contains checks.
        /// </summary>
        private readonly List<int> _longIconsGaps;

        public LongClassicIconModel(IEnumerable<ClassicLongIcon> longIcons, int gapIndex, SceneObject iconsScene, SceneObject iconsAnimScene, SceneObject soundsScene,
            IIconNameConvention nameConvention, int iconCount, IconsSettings iconsSettings, params string[] animationNames) :
            base(gapIndex, iconsScene, iconsAnimScene, soundsScene, nameConvention, iconCount, iconsSettings, animationNames) {
            _longIconsGaps = new List<int>();

            foreach (var longIcon in longIcons) {
                _longIconsGaps.Add(longIcon.SpecialGap);
            }
        }

        /// <summary>
        /// The check runs before the base call, so the base never receives a special gap index.
        /// </summary>
        public override SceneObject Icon(int reelIndex, int iconIndex, bool animated) {
            return _longIconsGaps.Contains(iconIndex) ? null : base.Icon(reelIndex, iconIndex, animated);
        }

        public override SceneObject BlurredIcon(int iconIndex) {
            return _longIconsGaps.Contains(iconIndex) ? null : base.BlurredIcon(iconIndex);
        }
    }
}
