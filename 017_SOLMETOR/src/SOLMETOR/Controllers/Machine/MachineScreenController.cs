/*
 * Picks layout values for the machine screen from the configured aspect ratio: a bonus scale, a
 * slot-scene transform and a ratio label. Only 4:3 changes anything, and every other known ratio
 * keeps a scale of 1 and leaves the scene as it is. Under 4:3 the slot scale is chosen from the
 * slot parameters and then applied around the screen centre.
 */
using SOLMETOR.Areas.Machine.Info;
using Evtero;
using Evtero.Scene.V2;
using SF.Common.Screen;

namespace SOLMETOR.Controllers.Machine
{
    public class MachineScreenController
    {
        private readonly ScreenSettings _screenSettings;
        private readonly ScreenManager _screenManager;

        /// <summary>
        /// These scale constants apply only under 4:3, where a value of 1 means the scene is not
        /// shrunk.
        /// </summary>
        private const float SlotScaleFactor4X3 = 0.9f;
        private const float WideScaleFactor4X3 = 0.86f;
        private const float HightSlotScaleFactor4X3 = 1f;
        //bonus
        private const float BonusScaleFactor4X3 = 0.8333333f;

        public MachineScreenController(ScreenSettings screenSettings, ScreenManager screenManager)
        {
            _screenSettings = screenSettings;
            _screenManager = screenManager;
        }

        public float GetBonusScaleFactor()
        {
            switch (_screenSettings.ScreenRatio.Type)
            {
                case AspectType.Ratio4to3:
                    return BonusScaleFactor4X3;
                case AspectType.Ratio5to3:
                case AspectType.Ratio3to2:
                case AspectType.Ratio16to9:
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Under 4:3, origin and position are both set to the screen centre so scaling shrinks the
        /// scene toward the middle. For example, a 1024x768 screen with a factor of 0.9 keeps the
        /// scene centred at (512, 384). Other ratios leave the transform untouched.
        /// </summary>
        internal void FixSlotSceneForAspects(SceneObject scene, Size screenSize, SlotParams slotParams = null)
        {
            var ratio = _screenSettings.ScreenRatio.Type;
            switch (ratio)
            {
                case AspectType.Ratio4to3:
                    var scaleFactor = GetScaleFactor4x3(slotParams);
                    var origin = new Vector2D(screenSize.Width / 2f, screenSize.Height / 2f);
                    scene.TransformModel.Origin = origin;
                    scene.TransformModel.Position = origin;
                    scene.TransformModel.Scale = new Vector2D(scaleFactor, scaleFactor);
                    break;
                default:
                    break;
            }
        }

        public Rectangle GetGameCoordinateSystem()
        {
            return _screenManager.CoordinateSystem;
        }

        public string GetAspectRatio()
        {
            var ratio = _screenSettings.ScreenRatio.Type;
            switch (ratio)
            {
                case AspectType.Ratio4to3:
                    return "4x3";
                case AspectType.Ratio3to2:
                    return "3x2";
                case AspectType.Ratio5to3:
                    return "5x3";
                case AspectType.Ratio16to9:
                    return "16x9";
                default:
                    // Unlike the scale methods, which fall back to 1, an unknown ratio here
                    // throws.
                    throw new System.NotSupportedException($"Not supported aspect ratio [{ratio}]");
            }
        }

        /// <summary>
        /// Wide slots and a null slotParams both get 0.86, a four-line slot gets 1, and any other
        /// slot gets 0.9. Wide is tested first, so a wide four-line slot still gets 0.86.
        /// </summary>
        private float GetScaleFactor4x3(SlotParams slotParams)
        {
            if (slotParams == null)
                return WideScaleFactor4X3;

            if (slotParams.Wide)
                return WideScaleFactor4X3;
            if (slotParams.Lines == 4)
                return HightSlotScaleFactor4X3;
            return SlotScaleFactor4X3;
        }

    }
}
