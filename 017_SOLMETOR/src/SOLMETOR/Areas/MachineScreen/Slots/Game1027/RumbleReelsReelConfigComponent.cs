/*
 * Builds the reel layout from the scene by breadth-first searching "icons_holder" for its
 * "slot_start" and "slot_end" markers and spacing icons evenly between them. For example, start X
 * 0, end X 400 and 5 reels give a spacing of 100 and a total width of 500. At least two reels and
 * two lines are needed for the spacing to be finite. The offset moves the layout up by one row.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Models;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    public class RumbleReelsReelConfigComponent : ClassicReelConfigComponent
    {
        protected override void OnInitialize()
        {
            var holder = GameEnvironment.RootScene.BfSearch<SceneObject>("icons_holder");
            var slotStart = holder.BfSearch<SceneObject>("slot_start").TransformModel;
            var slotEnd = holder.BfSearch<SceneObject>("slot_end").TransformModel;

            //compute icon distances horizontally and vertically.
            var iconDistances = new Vector2D((slotEnd.Position.X - slotStart.Position.X) / (Params.Reels - 1),
                                                (slotEnd.Position.Y - slotStart.Position.Y) / (Params.Lines  - 1));
            GameEnvironment.ReelConfig = new ClassicReelsConfig(
                new Vector2D(iconDistances.X * Params.Reels, iconDistances.Y * Params.Lines),
                iconDistances,
                Params.Reels,
                Params.Lines,
                0.15f, 
                0.5f, 
                12f,
                1f,
                60)
            {
                Offset = new Vector2D(0, -iconDistances.Y)
            };


        }
    }
}
