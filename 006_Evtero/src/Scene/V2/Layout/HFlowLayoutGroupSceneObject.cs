/*
 * Layout group built with strategy index 0 from the default collection.
 */
using Evtero.Layouts.Elements;

namespace Evtero.Scene.V2.Layout
{
	public class HFlowLayoutGroupSceneObject : LayoutGroupSceneObject
	{
		public HFlowLayoutGroupSceneObject(Game game) : base(game, StrategyCollection.DefaultStrategyCollection[0])
		{
		}
	}
}
