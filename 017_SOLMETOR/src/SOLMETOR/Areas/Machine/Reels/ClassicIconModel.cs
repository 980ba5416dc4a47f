/*
 * Extends the default icon model with blurred variants of icons, an attention animation for
 * animated icons, and a gap icon id that has no picture. Each static icon the base loads gets a
 * matching "blurred_icon_N" object stored in _blurred, which BlurredIcon later hands to the render
 * system. Animated icons missing from the base lookup are fetched from the animated scene and
 * given a scale-and-blink sequence under the empty action key. Icon and BlurredIcon both return
 * null for the gap id, so callers receive null for that slot.
 */
#region Using Directives

using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Info;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using SceneObject = Evtero.Scene.V2.SceneObject;
using ReelsEngine;
using ReelsEngine.Components;

#endregion

namespace SOLMETOR.Areas.Machine.Reels
{
    public class ClassicIconModel : DefaultIconModel
    {
        /// <summary>
        /// Created by a field initializer, so it exists before the base constructor runs.
        /// </summary>
        private readonly Dictionary<int, SceneObject> _blurred = new Dictionary<int, SceneObject>();

        private const string BluredIconNameFormat = "blurred_icon_{0}";

        private readonly int _gapIndex;

        public ClassicIconModel(int gapIndex, SceneObject iconsScene, SceneObject iconsAnimScene, SceneObject soundsScene,
		    IIconNameConvention nameConvention, int iconCount, IconsSettings iconsSettings, params string[] animationNames)
            : base(iconsScene, soundsScene, nameConvention, iconCount, animationNames)
        {
            _gapIndex = gapIndex;

            for (var index = 0; index < iconCount; index++)
            {
                // Only indexes the base did not already load as animated are looked up here by
                // their animated name.
                if (!AnimIcons.ContainsKey(index))
                {
                    var animatedName = nameConvention.GetName(index, true);

                    if (CreateAnimatedIcon(index, iconsAnimScene, animatedName))
                    {
						SceneObject icon = Icon(reelIndex: -1, iconIndex: index, animated: true);
                        AbstractIntervalAction action = CreateScaleAction(icon);

						// The sequence is registered under the empty key.
						icon.Actions.Add(string.Empty, action);

						// When IconScaleAnimation is off, a no-op action is also registered under
						// "repeated".
						if (!iconsSettings.IconScaleAnimation)
	                    {
		                    icon.Actions.Add("repeated", new EmptyIntervalAction());
	                    }
                    }
                }
            }
        }		

        /// <summary>
        /// Returns false and adds nothing when the scene has no object with that id. Otherwise it
        /// wraps the object with the given animation names and adds it; Add throws if the index is
        /// already present.
        /// </summary>
        protected bool CreateAnimatedIcon(int index, SceneObject icons, string animatedName, params string[] animationNames)
        {
            var icon = icons.FindById<SceneObject>(animatedName);

            if (icon == null)
            {
                return false;
            }

            AnimIcons.Add(index, WrapIcon(icon, animationNames));

            return true;
        }

        public int GapIndex { get { return _gapIndex; } }

        protected override void ProcessStatic(int index, SceneObject icons, IIconNameConvention nameConvention, string[] animationNames)
        {
            base.ProcessStatic(index, icons, nameConvention, animationNames);

            // Only icons the base actually registered as static get a blurred twin.
            if (StaticIcons.ContainsKey(index))
            {
                ProcessBlurredIcon(index, icons);
            }
        }

        private void ProcessBlurredIcon(int index, SceneObject icons)
        {
            var name = string.Format(BluredIconNameFormat, index);
            var icon = icons.FindById<SceneObject>(name);

            // Wrapped with a single empty animation name. The Add below throws if the same index
            // is processed twice.
            var blurredId = WrapIcon(icon, "");

            _blurred.Add(index, blurredId);
        }

        /// <summary>
        /// The sequence scales up to 1.1 over 200 ms, then blinks dimmed, original, dimmed,
        /// original with five 250 ms holds, then scales back over 200 ms. The holds add 1250 ms
        /// between the two scalings.
        /// </summary>
        protected virtual AbstractIntervalAction CreateScaleAction(SceneObject icon)
        {
            // initialScale is read when the lazy action first runs, and scaleBackAction is built
            // lazily too, so it uses that value.
            var initialScale = Vector2D.One;

            var lazyScaleAction = new LazyAction(() =>
            {
                // Reads the scale when the action starts rather than when it is built, so the icon
                // returns to whatever scale it had when the animation began.
                initialScale = icon.TransformModel.Scale;

                var scaleAction =
                    new InterpolateIntervalAction<Vector2D>().WithParameters(200, icon.TransformModel.Scale,
                        new Vector2D(1.1f, 1.1f),
                        LinearInterpolation);

                scaleAction.ValueChange += v => icon.TransformModel.Scale = v;

                return scaleAction;
            });

            var scaleBackAction = new LazyAction(() =>
            {
                var scaleBack = new InterpolateIntervalAction<Vector2D>().WithParameters(200,
                    new Vector2D(1.1f, 1.1f), initialScale, LinearInterpolation);

                scaleBack.ValueChange += v => icon.TransformModel.Scale = v;

                return scaleBack;
            }) { DurationInMilliseconds = 200 };

            icon.Effect = new Evtero.Graphics.VertexColor(icon.RenderSupport);
            var initialColor = icon.TransformModel.Color;
            // Each channel is lowered by 100 and floored at 0, so (180, 120, 60) becomes (80, 20,
            // 0). The original color is captured now, at creation, not when the sequence runs.
            var dimmedColor = new Evtero.Color(initialColor.R > 100 ? (byte)(initialColor.R - 100) : (byte)0,
                initialColor.G > 100 ? (byte)(initialColor.G - 100) : (byte)0,
                initialColor.B > 100 ? (byte)(initialColor.B - 100) : (byte)0);

            return new SequenceInterval(lazyScaleAction,
                new EmptyIntervalAction() {DurationInMilliseconds = 250},
                new FuncIntervalAction(() => { icon.TransformModel.Color = dimmedColor; }),
                new EmptyIntervalAction() {DurationInMilliseconds = 250},
                new FuncIntervalAction(() => { icon.TransformModel.Color = initialColor; }),
                new EmptyIntervalAction() {DurationInMilliseconds = 250},
                new FuncIntervalAction(() => { icon.TransformModel.Color = dimmedColor; }),
                new EmptyIntervalAction() {DurationInMilliseconds = 250},
                new FuncIntervalAction(() => { icon.TransformModel.Color = initialColor; }),
                new EmptyIntervalAction() {DurationInMilliseconds = 250},
                scaleBackAction);
        }

        public override SceneObject Icon(int reelIndex, int iconIndex, bool animated)
        {
			// The gap id returns null instead of reaching the base lookup.
			if (iconIndex != _gapIndex)
			{
				return base.Icon(reelIndex, iconIndex, animated);
			}

            return null;
        }

        public virtual SceneObject BlurredIcon(int iconIndex)
        {
			if (iconIndex != _gapIndex)
			{
				// Any other id must have a blurred twin, otherwise the dictionary indexer throws
				// KeyNotFoundException.
				return _blurred[iconIndex];
			}

            return null;
        }

        public static Vector2D LinearInterpolation(Vector2D value1, Vector2D value2, float amount)
        {
            // Plain linear blend: amount 0 gives value1 and 1 gives value2, and 0.5 between (1, 1)
            // and (1.1, 1.1) gives (1.05, 1.05).
            return value1 + (value2 - value1) * amount;
        }
    }
}
