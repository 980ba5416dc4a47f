/*
 * Selector that picks a node by NodePath.
 */
namespace Communicator.Core.Selectors
{
    public class NodeSelectorByPath : NodeSelector
    {
        public NodePath Path { get; set; }

        public NodeSelectorByPath(NodePath path)
        {
            Path = path;
        }

        public NodeSelectorByPath()
        { }

        public override string ToString()
        {
            // The output shows only the visibility predicate inside braces, as in ByPath(){X}. The
            // doubled braces are escapes, and Path is not printed.
            return string.Format("ByPath(){{{0}}}", VisibilityPredicate);
        }
    }
}
