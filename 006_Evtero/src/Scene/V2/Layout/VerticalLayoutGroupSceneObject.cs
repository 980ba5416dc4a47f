using Evtero.Layouts.Segments;

namespace Evtero.Scene.V2.Layout
{
	/// <summary>
	/// Uses the second default strategy horizontally and the third vertically.
	/// </summary>
	public class VerticalLayoutGroupSceneObject : LinearLayoutGroupSceneObject
	{
		public VerticalLayoutGroupSceneObject(Game game) : base(game, StrategyCollection.DefaultStrategyCollection[1], StrategyCollection.DefaultStrategyCollection[2])
		{
		}
	}
}
