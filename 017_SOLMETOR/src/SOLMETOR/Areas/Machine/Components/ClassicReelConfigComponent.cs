/*
 * Measures slot spacing from the scene and stores a ClassicReelsConfig in GameEnvironment. It
 * finds "icons_holder" in the root scene and reads its "slot_start" and "slot_end" positions.
 */
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Resources;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ClassicReelConfigComponent : ReelConfigComponent
    {
        protected override void OnInitialize()
        {
            var iconsHolder = GameEnvironment.RootScene.BfSearch<SceneObject>("icons_holder");
            var slotStartTransformModel = iconsHolder.BfSearch<SceneObject>("slot_start").TransformModel;
            var slotEndTransformModel = iconsHolder.BfSearch<SceneObject>("slot_end").TransformModel;
            // The spacing is the start-to-end distance divided by the count minus one on each
            // axis. For example, start x 0, end x 400 and 5 reels give 100 per reel. This needs at
            // least two reels and two lines.
            var slotDist = new Vector2D((slotEndTransformModel.Position.X - slotStartTransformModel.Position.X) / (Params.Reels - 1), (slotEndTransformModel.Position.Y - slotStartTransformModel.Position.Y) / (Params.Lines - 1));

            // The total area is the spacing times the count. Continuing the example, 100 × 5 = 500
            // wide.
            GameEnvironment.ReelConfig = new ClassicReelsConfig(new Vector2D(slotDist.X * Params.Reels, slotDist.Y * Params.Lines), slotDist, Params.Reels, Params.Lines,
                Params.SlotPespective.X, Params.SlotPespective.Y, 12.0f, 1.0f, 60);
        }
    }
}
