/*
 * Linear layout group node whose constructor passes the default Fill strategy for both strategy
 * arguments.
 */
using Evtero.Layouts.Segments;

namespace Evtero.Scene.V3.Layout
{
    public class FillLayoutGroupNode : LinearLayoutGroupNode
    {
        public FillLayoutGroupNode(Game game)
            : base(game, StrategyCollection.DefaultStrategyCollection[(int)StrategyType.Fill], StrategyCollection.DefaultStrategyCollection[(int)StrategyType.Fill])
        {
        }
    }
}
