/*
 * Linear layout group using default strategy index 2 horizontally and index 1 vertically.
 */
using Evtero.Layouts.Segments;

namespace Evtero.Scene.V2.Layout
{
	public class HorizontalLayoutGroupSceneObject : LinearLayoutGroupSceneObject
	{
		public HorizontalLayoutGroupSceneObject(Game game) : base(game, StrategyCollection.DefaultStrategyCollection[2], StrategyCollection.DefaultStrategyCollection[1])
		{
		}
	}
}
