/*
 * Supplies the static icon layer for this machine by building a FruitnadoProspectIconsSceneObject
 * whose draw-order comparer is given one row holding a single zero entry.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
	public class FruitnadoIconRenderObjectComponent : ClassicIconRenderObjectComponent
	{
		public FruitnadoIconRenderObjectComponent(Game game)
			: base(game)
		{
		}

		protected override IconsSceneObject CreateIconsSceneObject(Game game)
		{
			return new FruitnadoProspectIconsSceneObject(game)
			{
				IconDrawOrderComparer = new IconComparer(new int[1][]
				{
					new int[1]
				})
			};
		}
	}
}
