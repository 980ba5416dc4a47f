/*
 * Supplies this game's long-icon model, replacing the base scale action with a brief
 * dim-and-restore flash. The action dims the icon by subtracting 100 from each colour channel,
 * clamped at zero, holds the dim for 100 ms, then puts back the colour the icon had when the
 * action was built.
 */
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Graphics;
using Evtero.Scene.V2;
using ReelsEngine;
using System.Collections.Generic;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1035
{
    class AphroditesJackpotIconModel : LongClassicIconModel
    {
        public AphroditesJackpotIconModel(IEnumerable<ClassicLongIcon> longIcons, int gapIndex, SceneObject iconsScene, SceneObject iconsAnimScene, SceneObject soundsScene, IIconNameConvention nameConvention, int iconCount, IconsSettings iconsSettings, params string[] animationNames)
            : base(longIcons, gapIndex, iconsScene, iconsAnimScene, soundsScene, nameConvention, iconCount, iconsSettings, animationNames)
        {
        }

        protected override AbstractIntervalAction CreateScaleAction(SceneObject icon)
        {
            // The vertex colour effect is assigned when the action is created, not when it runs,
            // so the icon keeps it afterwards.
            icon.Effect = new VertexColor(icon.RenderSupport);
            // The colour is captured now, so the restore step returns to the colour at build time
            // even if it changes before the action runs.
            var initialColor = icon.TransformModel.Color;
            // Each channel is lowered by 100 and clamped at 0. Example: (180, 90, 255) becomes
            // (80, 0, 155).
            var dimmedColor = new Color(initialColor.R > 100 ? (byte)(initialColor.R - 100) : (byte)0,
                                             initialColor.G > 100 ? (byte)(initialColor.G - 100) : (byte)0,
                                             initialColor.B > 100 ? (byte)(initialColor.B - 100) : (byte)0);
            var action = new SequenceInterval(
                new FuncIntervalAction(() => icon.TransformModel.Color = dimmedColor),
                new EmptyIntervalAction { DurationInMilliseconds = 100 },
                new FuncIntervalAction(() => icon.TransformModel.Color = initialColor));
            return action;
        }
    }
}
