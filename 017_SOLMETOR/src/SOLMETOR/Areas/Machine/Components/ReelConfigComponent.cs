/*
 * Builds the reel grid configuration from two marker objects, "slot_start" and "slot_end", under
 * "icons_holder". The distance between the markers, divided by the number of gaps, gives one
 * icon's spacing. The grid size is that spacing times the reel and line counts. Example: markers
 * at x 0 and 400 with 5 reels give spacing 100 and a width of 500.
 */
using Evtero;
using Evtero.Ext;
using ReelsEngine;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ReelConfigComponent : SlotComponentBase
	{
        protected override void OnInitialize()
        {
            var iconsRoot = GameEnvironment.RootScene.BfSearch<Evtero.Scene.V2.SceneObject>("icons_holder");
            var startIconSlot = iconsRoot.BfSearch<Evtero.Scene.V2.SceneObject>("slot_start")
                .TransformModel;
            var endIconSlot = iconsRoot.BfSearch<Evtero.Scene.V2.SceneObject>("slot_end")
                .TransformModel;

            var iconSpcae = new Vector2D(
                (endIconSlot.Position.X - startIconSlot.Position.X) / (Params.Reels - 1),
                (endIconSlot.Position.Y - startIconSlot.Position.Y) / (Params.Lines - 1));

            GameEnvironment.ReelConfig = new DefaultReelsConfig(
                new Vector2D(iconSpcae.X * Params.Reels, iconSpcae.Y * Params.Lines),
                iconSpcae,
                Params.Reels,
                Params.Lines);
        }
    }
}
