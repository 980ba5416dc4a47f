/*
 * Layout group node built with the default HFlow strategy from the strategy collection.
 */
using Evtero.Layouts.Elements;

namespace Evtero.Scene.V3.Layout
{
    public class HFlowLayoutGroupNode : LayoutGroupNode
    {
        public HFlowLayoutGroupNode(Game game)
            : base(game, StrategyCollection.DefaultStrategyCollection[(int)StrategyType.HFlow])
        {
        }
    }
}
