/*
 * Linear layout group node that passes the default Horizontal strategy first and the Fill strategy
 * second.
 */
using Evtero.Layouts.Segments;

namespace Evtero.Scene.V3.Layout
{
    public class HorizontalLayoutGroupNode : LinearLayoutGroupNode
    {
        public HorizontalLayoutGroupNode(Game game)
            : base(game, StrategyCollection.DefaultStrategyCollection[(int)StrategyType.Horizontal], StrategyCollection.DefaultStrategyCollection[(int)StrategyType.Fill])
        {

        }
    }
}
