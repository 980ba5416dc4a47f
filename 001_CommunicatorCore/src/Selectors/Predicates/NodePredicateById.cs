/*
 * Predicate testing a node's id, printed as ById(id).
 */
namespace Communicator.Core.Selectors.Predicates
{
    public sealed class NodePredicateById : NodePredicate
    {
        public string NodeId { get; set; }

        public override string ToString()
        {
            return string.Format("ById({0})", NodeId);
        }
    }
}
