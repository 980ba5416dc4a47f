/*
 * Holds an array of nodes together with a current position into that array.
 */
namespace Evtero.Scene.V3.Builders.V3
{
    public class NodeArray
    {
        public AbstractNode[] Nodes;
        public int CurrentIndex;
    }
}
