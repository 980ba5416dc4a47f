/*
 * Derives reel geometry from two marker objects under icons_holder and stores the resulting config
 * on the game environment, using smaller sine scale values than the config's own defaults.
 */
using Evtero;
using Evtero.Scene.V2;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    public class FruitnadoReelConfigComponent : ClassicReelConfigComponent
    {
        protected override void OnInitialize()
        {
            var iconHolder = GameEnvironment.RootScene.BfSearch<SceneObject>("icons_holder");
            var first = iconHolder.BfSearch<SceneObject>("slot_start").TransformModel;
            var last = iconHolder.BfSearch<SceneObject>("slot_end").TransformModel;

            // Spacing is the distance between the markers divided by the gaps between cells. For
            // example, markers at X 100 and 500 with 5 reels give (500-100)/4 = 100 per column,
            // and the slot width is then 100 * 5 = 500.
            var iconSpace = new Vector2D((last.Position.X - first.Position.X) / (Params.Reels - 1), (last.Position.Y - first.Position.Y) / (Params.Lines - 1));
            GameEnvironment.ReelConfig = new FruitnadoReelsConfig(new Vector2D(iconSpace.X * Params.Reels, iconSpace.Y * Params.Lines), iconSpace, Params.Reels, Params.Lines, 0.1f, 0.1f, 12, 1, 60);
        }
    }

    internal class FruitnadoReelsConfig : ClassicReelsConfig
    {
        public FruitnadoReelsConfig(Vector2D slotSize, Vector2D symbolSize, int reelCount, int lineCount, float sinScaleX = 0.15f, float sinScaleY = 0.5f, float sinOffset = 12, float brakeVelocityMultiplier = 1, int fps = 60)
            : base(slotSize, symbolSize, reelCount, lineCount, sinScaleX, sinScaleY, sinOffset, brakeVelocityMultiplier, fps)
        {
        }
    }
}
