/*
 * NOT node wrapping one predicate, which only its constructor sets.
 */
using System;

namespace Communicator.Core.Selectors.Predicates
{
    public class NodePredicateNegate : NodePredicate
    {
        public NodePredicate Predicate { get; private set; }

        public NodePredicateNegate(NodePredicate predicate)
        {
            Predicate = predicate;
        }
    }
}
