/*
 * Describes how to pick scene nodes. A selector carries an optional visibility filter and can be
 * chained: Then and ThenNext make a shallow copy of the given selector and point its StartFrom at
 * the current one, so the search starts at this selector's match. getRoot follows the StartFrom
 * links back to the first selector, and StartFrom is left out of JSON.
 */
using Communicator.Core.Selectors;
using Communicator.Core.Selectors.Predicates;
using Newtonsoft.Json;

namespace Communicator.Core
{
    public abstract class NodeSelector
    {
        public static readonly NodeSelector Any = new NodeSelectorByPredicate(NodePredicateConst.ConstTrue);
        public static readonly NodeSelector None = new NodeSelectorByPredicate(NodePredicateConst.ConstFalse);
        [JsonIgnore]
        public NodeSelector StartFrom { get; set; }
        public NodeSelector Next { get; set; }
        public NodePredicateByVisibility VisibilityPredicate { get; set; }
        

        public NodeSelector Then(NodeSelectorByPredicate then)
        {
            var ret = (NodeSelector) then.MemberwiseClone();
            ret.StartFrom = this;
            return ret;
        }

        public NodeSelector getRoot()
        {
            var collector = this;
            while (collector.StartFrom != null)
            {
                collector = collector.StartFrom;
            }
            return collector;
        }

        public NodeSelector ThenNext(NodeSelectorByPredicate then)
        {
            var ret = (NodeSelector)then.MemberwiseClone();
            ret.StartFrom = this;
            // Unlike Then, this also records the new selector as the receiver's Next, which
            // changes the receiver.
            this.Next = ret;
            return ret;
        }


    }
}
