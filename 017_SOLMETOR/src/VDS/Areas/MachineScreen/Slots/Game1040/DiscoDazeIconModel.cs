/*
 * Resolves scene objects for icon indices that may carry an encoded bet tier. Values of 100 or
 * more hold the tier in the hundreds and the base icon in the remainder. The base model builds the
 * icon from the remainder. The inner child named after that icon then gets a bet_N event on its
 * state machine.
 */
using System;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Events;
using Evtero.Scene.V2;
using ReelsEngine;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    class DiscoDazeIconModel : ClassicIconModel
    {
        public DiscoDazeIconModel(int gapIndex, SceneObject iconsScene, SceneObject iconsAnimScene, SceneObject soundsScene,
                              IIconNameConvention nameConvention, int iconCount, IconsSettings iconsSettings, params string[] animationNames)
            : base(gapIndex, iconsScene, iconsAnimScene, soundsScene, nameConvention, iconCount, iconsSettings, animationNames)
        {
        }

        public override SceneObject Icon(int reelIndex, int iconIndex, bool animated)
        {
            // For example, 207 gives betIndex 2 and simpleIndex 7, so the inner icon_7 receives
            // bet_1, matching CurrentBonusType 1 in the enumerator.
            var betIndex = iconIndex/100;
            var simpleIndex = iconIndex%100;
            var icon = base.Icon(reelIndex, simpleIndex, animated);
            // Animated icons are returned unchanged, and indices below 100 skip the event.
            if (!animated && iconIndex >= 100 && icon != null)
            {
                var innerIcon = icon.FindById<SceneObject>(String.Format("icon_{0}", simpleIndex));
                if (innerIcon != null)
                    innerIcon.StateMachine?.SendEvent(new ParamEvent<string>(String.Format("bet_{0}", betIndex - 1)));
            }
            return icon;
        }

        public override SceneObject BlurredIcon(int iconIndex)
        {
            var betIndex = iconIndex / 100;
            var simpleIndex = iconIndex % 100;
            var icon = base.BlurredIcon(simpleIndex);
            if (iconIndex >= 100 && icon != null)
            {
                // Blurred icons use a blurred_icon_ child id and are switched whether or not an
                // animation is involved.
                var innerIcon = icon.FindById<SceneObject>(String.Format("blurred_icon_{0}", simpleIndex));
                if (innerIcon != null)
                    innerIcon.StateMachine?.SendEvent(new ParamEvent<string>(String.Format("bet_{0}", betIndex - 1)));
            }
            return icon;
        }
    }
}
