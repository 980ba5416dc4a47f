/*
 * Selector matching nodes with a predicate tree. The default constructor starts from ConstTrue.
 */
using Communicator.Core.Selectors.Predicates;

namespace Communicator.Core.Selectors
{
    public class NodeSelectorByPredicate : NodeSelector
    {
        public NodePredicate Predicate { get; private set; }

        public NodeSelectorByPredicate()
            : this(NodePredicateConst.ConstTrue)
        {
        }

        public NodeSelectorByPredicate(NodePredicate predicate)
        {
            Predicate = predicate;
            // Each selector gets its own visibility object, because IgnoreVisibility builds a new
            // one on every access; the extension helpers change this object in place.
            VisibilityPredicate = NodePredicateByVisibility.IgnoreVisibility;
        }

        public override string ToString()
        {
            return string.Format("{0}[{1}]", Predicate, base.ToString());
        }
    }
}
