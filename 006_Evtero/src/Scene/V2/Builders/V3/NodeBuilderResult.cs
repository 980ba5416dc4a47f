/*
 * Holds the root SceneObject and the array of built nodes.
 */
namespace Evtero.Scene.V2.Builders.V3
{
	public struct NodeBuilderResult
	{
		public SceneObject Root;
		public SceneObject[] Nodes;
	}
}
