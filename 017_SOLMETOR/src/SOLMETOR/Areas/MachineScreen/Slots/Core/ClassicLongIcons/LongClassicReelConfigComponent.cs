/*
 * Builds the classic reel configuration from two marker objects under icons_holder, deriving the
 * icon cell size from the distance between the slot_start and slot_end positions.
 */
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Models;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons {
    internal class LongClassicReelConfigComponent : ClassicReelConfigComponent {
        protected override void OnInitialize() {
            var holderSceneObject = GameEnvironment.RootScene.BfSearch<SceneObject>("icons_holder");

            var p1 = holderSceneObject.BfSearch<SceneObject>("slot_start").TransformModel;
            var p2 = holderSceneObject.BfSearch<SceneObject>("slot_end").TransformModel;

            const int offsetRows = 3;

            // The marker span covers count − 1 steps, for example 5 reels 400 units apart give 100
            // per reel. There must be at least two reels and two lines.
            var iconsize = new Vector2D((p2.Position.X - p1.Position.X) / (Params.Reels - 1),
                (p2.Position.Y - p1.Position.Y) / (Params.Lines - 1));

            // Offset moves Y by −(offsetRows + 1) = −4 icon heights.
            GameEnvironment.ReelConfig = new ClassicReelsConfig(
                new Vector2D(iconsize.X * Params.Reels, iconsize.Y * Params.Lines),
                iconsize, Params.Reels, Params.Lines, 0f, 0, 12f, 1f, 60) {
                    Offset = new Vector2D(0, -(offsetRows + 1)*iconsize.Y)
            };
        }
    }
}
