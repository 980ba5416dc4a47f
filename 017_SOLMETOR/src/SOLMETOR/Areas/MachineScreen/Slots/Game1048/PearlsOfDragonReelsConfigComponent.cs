/*
 * Builds the reel layout from two marker objects, "slot_start" and "slot_end", found under
 * "icons_holder" in the scene. The gap between the markers, divided by the number of steps between
 * the first and last reel and between the first and last line, gives the spacing per reel and per
 * line. The spacing times the counts gives the total reel area. The result is stored in
 * GameEnvironment.ReelConfig for other components to read.
 */
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using ReelsEngine;
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1048
{
    using Evtero.Scene.V2;
    
    class PearlsOfDragonReelsConfigComponent : ClassicReelConfigComponent
    {
        protected override void OnInitialize()
        {
            var iconsHolder = GameEnvironment.RootScene.BfSearch<SceneObject>("icons_holder");

            var slotStart = iconsHolder.BfSearch<SceneObject>("slot_start").TransformModel;
            var slotEnd = iconsHolder.BfSearch<SceneObject>("slot_end").TransformModel;

            // The spacing needs at least two reels and two lines. For example, markers at X 100
            // and 500 with 5 reels give 400 / 4 = 100 per reel.
            var reelSpace = new Vector2D((slotEnd.Position.X - slotStart.Position.X) / (Params.Reels - 1),
                                       (slotEnd.Position.Y - slotStart.Position.Y) / (Params.Lines - 1));

            GameEnvironment.ReelConfig = new ClassicReelsConfig(new Vector2D(reelSpace.X * Params.Reels, reelSpace.Y * Params.Lines),
                                                              reelSpace,
                                                              Params.Reels,
                                                              Params.Lines,
                                                              0f,
                                                              0f,
                                                              12f,
                                                              1,
                                                              60);
        }
    }
}
