/*
 * Fluent helpers for node selectors. The And/Or helpers combine the current predicate with a new
 * id, id-pattern or type test and return a new selector, using NodePredicateExtensions.
 * IncludingBaseTypes and ExcludingBaseTypes flip a flag on type tests already present. Exclude
 * removes one selector's matches from another's. The visibility helpers set fields on the
 * selector's visibility predicate. Apart from the And/Or helpers and Exclude, each public helper
 * changes the given selector and returns that same object.
 */
using System;
using System.Linq;

using Communicator.Core.Selectors.Predicates;

namespace Communicator.Core.Selectors
{
    public static class NodeSelctorExtensions
    {
        #region NodeSelectorByPredicate

        public static NodeSelectorByPredicate AndById(this NodeSelectorByPredicate selector, string id)
        {
            // The new selector gets a fresh visibility predicate and does not copy StartFrom, so
            // set visibility after the And/Or chain. On the default selector this yields
            // Conjunction(ConstTrue, ById(id)).
            return new NodeSelectorByPredicate(NodePredicateExtensions.And(
                selector.Predicate,
                new NodePredicateById { NodeId = id }));
        }

        public static NodeSelectorByPredicate AndByIdRegex(this NodeSelectorByPredicate selector, string regex)
        {
            return new NodeSelectorByPredicate(NodePredicateExtensions.And(
                selector.Predicate,
                new NodePredicateByIdRegex { NodeIdRegex = regex }));
        }

        public static NodeSelectorByPredicate AndByType(this NodeSelectorByPredicate selector, string type)
        {
            return new NodeSelectorByPredicate(NodePredicateExtensions.And(
                selector.Predicate,
                new NodePredicateByType { Type = type }));
        }

        public static NodeSelectorByPredicate OrById(this NodeSelectorByPredicate selector, string id)
        {
            // On the default selector, whose predicate is ConstTrue, Or returns ConstTrue and the
            // id test is lost; OrByType behaves the same way.
            return new NodeSelectorByPredicate(NodePredicateExtensions.Or(
                selector.Predicate,
                new NodePredicateById { NodeId = id }));
        }

        public static NodeSelectorByPredicate OrByType(this NodeSelectorByPredicate selector, string type)
        {
            return new NodeSelectorByPredicate(NodePredicateExtensions.Or(
                selector.Predicate,
                new NodePredicateByType { Type = type }));
        }

        /// <summary>
        /// Reaches a lone type test, or type tests directly inside a top-level conjunction or
        /// disjunction. Deeper or negated type tests are skipped. Returns whether any flag was set.
        /// </summary>
        private static bool TrySetCheckBaseTypes(NodeSelectorByPredicate selector, bool value)
        {
            var pred = selector.Predicate as NodePredicateByType;
            if (pred != null)
            {
                pred.CheckBaseTypes = value;
                return true;
            }

            var conj = selector.Predicate as NodePredicateConjunction;
            if (conj != null)
            {
                var canSet = false;
                foreach (var byType in conj.Predicates.OfType<NodePredicateByType>())
                {
                    canSet = true;
                    // The flag is set on shared objects. With a = s.AndByType("T") and b =
                    // a.AndById("x"), calling b.IncludingBaseTypes() also changes a, because And
                    // copies operand references.
                    byType.CheckBaseTypes = value;
                }
                return canSet;
            }

            var disj = selector.Predicate as NodePredicateDisjunction;
            if (disj != null)
            {
                var canSet = false;
                foreach (var byType in disj.Predicates.OfType<NodePredicateByType>())
                {
                    canSet = true;
                    byType.CheckBaseTypes = value;
                }
                return canSet;
            }

            return false;
        }

        public static NodeSelectorByPredicate IncludingBaseTypes(this NodeSelectorByPredicate selector)
        {
            // Throws when no type test is reachable, for example on new
            // NodeSelectorByPredicate().AndById("x").
            if (!TrySetCheckBaseTypes(selector, true))
                throw new ArgumentException("selector");
            return selector;
        }

        public static NodeSelectorByPredicate ExcludingBaseTypes(this NodeSelectorByPredicate selector)
        {
            if (!TrySetCheckBaseTypes(selector, false))
                throw new ArgumentException("selector");
            return selector;
        }

        public static NodeSelector Exclude(this NodeSelectorByPredicate selector, NodeSelectorByPredicate whatToExclude)
        {
            // The result takes StartFrom from selector, so a StartFrom set on whatToExclude could
            // not be honoured.
            if (whatToExclude.StartFrom != null) throw new InvalidOperationException();
            
            // Builds selector AND NOT(exclusion predicate AND exclusion visibility). The
            // visibility object is shared with selector, so later visibility calls on the result
            // change selector too. Because the return type is NodeSelector, chaining further
            // And/Or helpers needs a cast.
            return new NodeSelectorByPredicate(
                NodePredicateExtensions.And(
                    selector.Predicate,
                    NodePredicateExtensions.Not(
                        NodePredicateExtensions.And(
                            whatToExclude.Predicate, whatToExclude.VisibilityPredicate)))) { VisibilityPredicate = selector.VisibilityPredicate, StartFrom = selector.StartFrom };
        }
        #endregion

        #region NodeSelector
        /// <summary>
        /// Passing null for either flag stores null.
        /// </summary>
        private static T SetVisibleAndActive<T>(T selector, bool? visible, bool? active)
            where T : NodeSelector
        {
            selector.VisibilityPredicate.Visible = visible;
            selector.VisibilityPredicate.Active = active;
            return selector;
        }

        /// <summary>
        /// These calls stack on one predicate: s.Visible().NotActive() sets Visible true and Active
        /// false. A later Visible or NotVisible call overwrites the earlier one.
        /// </summary>
        public static NodeSelector Visible(this NodeSelector selector)
        {
            selector.VisibilityPredicate.Visible = true;
            return selector;
        }

        public static NodeSelector NotVisible(this NodeSelector selector)
        {
            selector.VisibilityPredicate.Visible = false;
            return selector;
        }

        public static NodeSelector Active(this NodeSelector selector)
        {
            selector.VisibilityPredicate.Active = true;
            return selector;
        }

        public static NodeSelector NotActive(this NodeSelector selector)
        {
            selector.VisibilityPredicate.Active = false;
            return selector;
        }

        public static NodeSelector Hidden(this NodeSelector selector)
        {
            selector.VisibilityPredicate.Hidden = true;
            return selector;
        }

        public static NodeSelector NotHidden(this NodeSelector selector)
        {
            selector.VisibilityPredicate.Hidden = false;
            return selector;
        }
        #endregion
    }
}
