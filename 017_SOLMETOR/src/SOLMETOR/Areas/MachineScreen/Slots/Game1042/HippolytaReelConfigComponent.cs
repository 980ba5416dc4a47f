/*
 * Derives the reel grid spacing from two marker objects in the scene and stores a
 * ClassicReelsConfig built from it in the game environment.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Models;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
	
	class HippolytaReelConfigComponent : ClassicReelConfigComponent
	{
		protected override void OnInitialize()
		{
			var icons = GameEnvironment.RootScene.BfSearch<SceneObject>("icons_holder");
			TransformModel start = icons.BfSearch<SceneObject>("slot_start").TransformModel;
			TransformModel end = icons.BfSearch<SceneObject>("slot_end").TransformModel;

			// Each step is the distance between the start and end markers divided by the number of
			// gaps; with markers at X 0 and 400 and five reels, delta.X is 100 and the total width
			// is 500. With one reel or one line, the divisor is zero.
			var delta = new Vector2D((end.Position.X - start.Position.X)/(Params.Reels-1),
                (end.Position.Y - start.Position.Y)/(Params.Lines-1));

            GameEnvironment.ReelConfig = new ClassicReelsConfig(
                new Vector2D(delta.X * Params.Reels, delta.Y * Params.Lines),
                delta,
                Params.Reels,
                Params.Lines,
                0,
                0,
                12,
                1,
                60
                );
		}
	}
}
