/*
 * Derives the slot size from the slot_start and slot_end markers under icons_holder and stores a
 * ClassicReelsConfig in GameEnvironment.ReelConfig. Example: markers at X 0 and 400 with 5 reels
 * give a slot width of 100. The divisions need at least two reels and two lines.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsReelConfigComponent : ClassicReelConfigComponent
    {
        protected override void OnInitialize()
        {
            SceneObject root = GameEnvironment.RootScene.BfSearch<SceneObject>("icons_holder");

            var slotStartTransform = root.BfSearch<SceneObject>("slot_start").TransformModel;
            var slotEndTransform = root.BfSearch<SceneObject>("slot_end").TransformModel;

            var slotSize = new Vector2D((slotEndTransform.Position.X - slotStartTransform.Position.X) / (Params.Reels - 1),
                                  (slotEndTransform.Position.Y - slotStartTransform.Position.Y) / (Params.Lines - 1));

            var iconCount = 3;

            // The offset raises the reels by four slot heights, which is iconCount plus one.
            GameEnvironment.ReelConfig = new ClassicReelsConfig(new Vector2D(slotSize.X * Params.Reels,slotSize.Y * Params.Lines), slotSize,
                 Params.Reels, Params.Lines, 0, 0, 12, 1, 60) { Offset = new Vector2D(0, -(iconCount + 1) * slotSize.Y) };
        }
    }
}
