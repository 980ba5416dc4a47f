/*
 * Holds an array of scene objects paired with a current index.
 */
namespace Evtero.Scene.V2.Builders.V3
{
	public class NodeArray
	{
		public SceneObject[] Nodes;

		public int CurrentIndex;
	}
}
