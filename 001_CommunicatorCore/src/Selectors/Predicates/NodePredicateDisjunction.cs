/*
 * OR node over an array of predicates; the parameterless constructor gives an empty array rather
 * than null.
 */
namespace Communicator.Core.Selectors.Predicates
{
    public class NodePredicateDisjunction : NodePredicate
    {
        public NodePredicate[] Predicates { get; set; }

        public NodePredicateDisjunction(params NodePredicate[] predicates)
        {
            Predicates = predicates;
        }

        public NodePredicateDisjunction()
        {
            Predicates = new NodePredicate[0];
        }
    }
}
