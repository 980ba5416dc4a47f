using Evtero.Layouts.Elements;

namespace Evtero.Scene.V2.Layout
{
	/// <summary>
	/// Flow group using the second strategy of the default strategy collection.
	/// </summary>
	public class VFlowLayoutGroupSceneObject : LayoutGroupSceneObject
	{
		public VFlowLayoutGroupSceneObject(Game game) : base(game, StrategyCollection.DefaultStrategyCollection[1])
		{
		}
	}
}
