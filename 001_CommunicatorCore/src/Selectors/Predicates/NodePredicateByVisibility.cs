/*
 * Predicate with three optional flags, Visible, Active and Hidden, each left null until set.
 */
namespace Communicator.Core.Selectors.Predicates
{
    public class NodePredicateByVisibility : NodePredicate
    {
        public static NodePredicateByVisibility IgnoreVisibility
        {
            get
            {
                // A new instance is made on each access, so one selector's changes never reach
                // another.
                return new NodePredicateByVisibility();
            }
        }

        public bool? Visible { get; set; }

        public bool? Active { get; set; }

        public bool? Hidden { get; set; }
    }
}
