/*
 * Holds the root AbstractNode and the array of built nodes.
 */
namespace Evtero.Scene.V3.Builders.V3
{
	public struct NodeBuilderResult
	{
		public AbstractNode Root;
		public AbstractNode[] Nodes;
	}
}
