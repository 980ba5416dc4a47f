/*
 * Linear layout group node whose constructor passes the default Fit strategy for both strategy
 * arguments.
 */
using Evtero.Layouts.Segments;

namespace Evtero.Scene.V3.Layout
{
    public class FitLayoutGroupNode : LinearLayoutGroupNode
    {
        public FitLayoutGroupNode(Game game)
            : base(game, StrategyCollection.DefaultStrategyCollection[(int)StrategyType.Fit], StrategyCollection.DefaultStrategyCollection[(int)StrategyType.Fit])
        {

        }
    }
}
