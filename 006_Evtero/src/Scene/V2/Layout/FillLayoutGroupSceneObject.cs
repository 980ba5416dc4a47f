/*
 * Linear layout group that uses strategy index 1 from the default collection for both axes.
 */
using Evtero.Layouts.Segments;

namespace Evtero.Scene.V2.Layout
{
	public class FillLayoutGroupSceneObject : LinearLayoutGroupSceneObject
	{
		public FillLayoutGroupSceneObject(Game game) : base(game, StrategyCollection.DefaultStrategyCollection[1], StrategyCollection.DefaultStrategyCollection[1])
		{
		}
	}
}
