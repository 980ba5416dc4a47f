/*
 * Predicate testing node ids against a regular expression pattern, printed as ByIdRegex(pattern).
 */
namespace Communicator.Core.Selectors.Predicates
{
    public sealed class NodePredicateByIdRegex : NodePredicate
    {
        public string NodeIdRegex { get; set; }

        public override string ToString()
        {
            return string.Format("ByIdRegex({0})", NodeIdRegex);
        }
    }
}
