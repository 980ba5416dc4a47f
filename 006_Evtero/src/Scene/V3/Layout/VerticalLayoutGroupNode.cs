/*
 * Linear layout group node that passes the default Fill strategy first and the Horizontal strategy
 * second.
 */
using Evtero.Layouts.Segments;

namespace Evtero.Scene.V3.Layout
{
    public class VerticalLayoutGroupNode : LinearLayoutGroupNode
    {
        public VerticalLayoutGroupNode(Game game)
            : base(game, StrategyCollection.DefaultStrategyCollection[(int)StrategyType.Fill], StrategyCollection.DefaultStrategyCollection[(int)StrategyType.Horizontal])
        {

        }
    }
}
