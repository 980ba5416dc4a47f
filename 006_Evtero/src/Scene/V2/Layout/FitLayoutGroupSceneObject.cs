/*
 * Linear layout group that uses strategy index 0 from the default collection for both axes.
 */
using Evtero.Layouts.Segments;

namespace Evtero.Scene.V2.Layout
{
	public class FitLayoutGroupSceneObject : LinearLayoutGroupSceneObject
	{
		public FitLayoutGroupSceneObject(Game game) : base(game, StrategyCollection.DefaultStrategyCollection[0], StrategyCollection.DefaultStrategyCollection[0])
		{
		}
	}
}
