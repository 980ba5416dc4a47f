/*
 * AND node over an array of predicates. The parameterless constructor gives an empty array rather
 * than null, and And reduces that to ConstTrue.
 */
namespace Communicator.Core.Selectors.Predicates
{
    public class NodePredicateConjunction : NodePredicate
    {
        public NodePredicate[] Predicates { get; set; } 

        public NodePredicateConjunction(params NodePredicate[] predicates)
        {
            Predicates = predicates;
        }

        public NodePredicateConjunction()
        {
            Predicates = new NodePredicate[0];
        }
    }
}
