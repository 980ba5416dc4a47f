/*
 * Predicate with a fixed truth value, which the And, Or and Not helpers check to simplify trees.
 */
namespace Communicator.Core.Selectors.Predicates
{
    public class NodePredicateConst : NodePredicate
    {
        /// <summary>
        /// ConstFalse and ConstTrue build a new object on each access. Because Value has a public
        /// setter, a shared instance could be changed for every user.
        /// </summary>
        public static NodePredicateConst ConstFalse
        {
            get
            {
                return FromValue(false);
            }
        }

        public static NodePredicateConst ConstTrue
        {
            get
            {
                return FromValue(true);
            }
        }

        /// <summary>
        /// Leaves Value false, like ConstFalse.
        /// </summary>
        public NodePredicateConst()
        {}

        public static NodePredicateConst FromValue(bool value)
        {
            if (!value)
                return new NodePredicateConst(false);
            return new NodePredicateConst(true);
        }

        public bool Value { get; set; }

        protected NodePredicateConst(bool value)
        {
            Value = value;
        }
    }
}
