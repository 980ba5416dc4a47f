/*
 * Layout group node built with the default VFlow strategy from the strategy collection.
 */
using Evtero.Layouts.Elements;

namespace Evtero.Scene.V3.Layout
{
    public class VFlowLayoutGroupNode : LayoutGroupNode
    {
        public VFlowLayoutGroupNode(Game game)
            : base(game, StrategyCollection.DefaultStrategyCollection[(int)StrategyType.VFlow])
        {
        }
    }
}
