/*
 * Supplies the animated-icon layer for this machine by building a
 * FruitnadoProspectAnimIconsSceneObject whose draw-order comparer is given one row holding a
 * single zero entry.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
	public class FruitnadoAnimIconRenderObjectComponent : ClassicAnimIconRenderObjectComponent
	{
		public FruitnadoAnimIconRenderObjectComponent(Game game)
			: base(game)
		{
		}

		protected override IconsSceneObject CreateIconSceneObject()
		{
			return new FruitnadoProspectAnimIconsSceneObject(_game)
			{
				IconDrawOrderComparer = new IconComparer(new int[1][]
				{
					new int[1]
				})
			};
		}
	}
}
