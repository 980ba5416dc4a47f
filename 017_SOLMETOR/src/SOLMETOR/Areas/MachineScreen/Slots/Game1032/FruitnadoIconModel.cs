/*
 * Gives game 1032 icons a custom highlight in place of scaling: a winning icon is dimmed and
 * restored twice in a fixed, timed sequence.
 */
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Graphics;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    public class FruitnadoIconModel : ClassicIconModel
    {
        public FruitnadoIconModel(
            int gapIndex,
            SceneObject iconsScene,
            SceneObject iconsAnimScene,
            SceneObject soundsScene,
            IIconNameConvention nameConvention,
            int iconCount,
            IconsSettings iconsSettings,
            params string[] animationNames)
            : base(gapIndex, iconsScene, iconsAnimScene, soundsScene, nameConvention, iconCount, iconsSettings, animationNames)
        {
        }

        protected override AbstractIntervalAction CreateScaleAction(SceneObject icon)
        {
            icon.Actions.Add("repeated", new EmptyIntervalAction());
            var firstDelay = new EmptyIntervalAction();
            var lastDelay = new EmptyIntervalAction();

            //Custom blinking effect
            icon.Effect = new VertexColor(icon.RenderSupport);
            // The colour is captured once here, so both restore steps return the icon to the
            // colour it had when this action was created.
            Color initialColor = icon.TransformModel.Color;
            // Each RGB channel drops by 100 and clamps at zero: a channel of 230 becomes 130,
            // while a channel of 100 or less becomes 0.
            Color dimmedColor = new Color(initialColor.R > 100 ? (byte)(initialColor.R - 100) : (byte)0, initialColor.G > 100 ? (byte)(initialColor.G - 100) : (byte)0, initialColor.B > 100 ? (byte)(initialColor.B - 100) : (byte)0);
            // After the first delay the timeline is: wait 250 ms, dim, wait 250, restore, wait
            // 250, dim, wait 250, restore, wait 250, then the last delay. That gives 1250 ms of
            // timed waits and two blinks that end on the original colour.
            return new SequenceInterval(firstDelay, new EmptyIntervalAction { DurationInMilliseconds = 250 }, new FuncIntervalAction(() => icon.TransformModel.Color = dimmedColor, true), new EmptyIntervalAction { DurationInMilliseconds = 250 }, new FuncIntervalAction(() => icon.TransformModel.Color = initialColor, true), new EmptyIntervalAction { DurationInMilliseconds = 250 }, new FuncIntervalAction(() => icon.TransformModel.Color = dimmedColor, true), new EmptyIntervalAction { DurationInMilliseconds = 250 }, new FuncIntervalAction(() => icon.TransformModel.Color = initialColor, true), new EmptyIntervalAction { DurationInMilliseconds = 250 }, lastDelay);

        }
    }
}
