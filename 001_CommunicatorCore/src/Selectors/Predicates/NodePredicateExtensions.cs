/*
 * Builds simplified predicate trees. And and Or each take one or more operands and flatten
 * operands that are already conjunctions or disjunctions by one level. They fold constants and
 * return a constant when the result is fixed. Not flips constants and wraps anything else.
 */
using System.Linq;

namespace Communicator.Core.Selectors.Predicates
{
    public static class NodePredicateExtensions
    {
        public static NodePredicate And(this NodePredicate left, params NodePredicate[] right)
        {
            // This flag is set inside the lambda while ToArray enumerates. Operands run in order,
            // so once a false constant appears, it and every later operand yield nothing, and the
            // check after ToArray returns ConstFalse.
            var alwaysFalse = false;
            var predicates =
                new[] {left}
                    .Concat(right)
                        .SelectMany(
                            predicate =>
                            {
                                var constPred = predicate as NodePredicateConst;
                                if (constPred != null)
                                {
                                    // A true constant is not dropped: And(ConstTrue, ById) gives
                                    // Conjunction(ConstTrue, ById).
                                    if (!constPred.Value)
                                        alwaysFalse = true;
                                }

                                if (alwaysFalse)
                                    return Enumerable.Empty<NodePredicate>();

                                var conj = predicate as NodePredicateConjunction;
                                // Only one level is flattened; a conjunction inside this
                                // conjunction stays nested.
                                if (conj != null)
                                    return conj.Predicates;
                                return new[] {predicate};
                            })
                    .ToArray();

            if (alwaysFalse)
                return NodePredicateConst.ConstFalse;
            
            // Reachable only when every operand is an empty conjunction, as in And(new
            // NodePredicateConjunction()).
            if (predicates.Length == 0)
                return NodePredicateConst.ConstTrue;

            return new NodePredicateConjunction(predicates);
        }

        /// <summary>
        /// Joins the operands with OR. False constants are dropped. If only false constants are
        /// given, the result is ConstFalse. Any constant true makes the whole result ConstTrue.
        /// For example, Or(ConstTrue, x) gives ConstTrue.
        /// </summary>
        public static NodePredicate Or(this NodePredicate left, params NodePredicate[] right)
        {
            var allFalse = true;
            var anyTrue = false;
            var predicates =
                new[] { left }
                    .Concat(right)
                        .SelectMany(
                            predicate =>
                            {
                                var constPred = predicate as NodePredicateConst;
                                if (constPred != null)
                                {
                                    if (constPred.Value)
                                    {
                                        allFalse = false;
                                        anyTrue = true;
                                    }
                                    return Enumerable.Empty<NodePredicate>();
                                }

                                allFalse = false;
                                var disj = predicate as NodePredicateDisjunction;
                                // A disjunction nested one level further down stays as it is.
                                if (disj != null)
                                    return disj.Predicates;
                                return new[] { predicate };
                            })
                    .ToArray();

            if (anyTrue)
                return NodePredicateConst.ConstTrue;

            if (allFalse)
                return NodePredicateConst.ConstFalse;

            if (predicates.Length == 0)
                return NodePredicateConst.ConstTrue;

            return new NodePredicateDisjunction(predicates);
        }

        public static NodePredicate Not(this NodePredicate operand)
        {
            var constPred = operand as NodePredicateConst;
            // Not(ConstTrue) gives a new ConstFalse. Double negation is not collapsed, so
            // Not(Not(x)) is two NodePredicateNegate wrappers.
            if (constPred != null)
                return NodePredicateConst.FromValue(!constPred.Value);
            
            return new NodePredicateNegate(operand);
        }
    }
}
