/*
 * Builds the slot's action plan builder at initialization and stores it on the shared
 * GameEnvironment. It is built from the reel engine, line model and renderer, three activators,
 * and the wild and scatter icons in Params.
 */
using ReelsEngine;
using ReelsEngine.BaseGame;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ActionPlanBuilderComponent : SlotComponentBase
    {
        protected override void OnInitialize()
        {
            GameEnvironment.ActionPlanBuilder = CreateActionPlanBuilder();
        }

        protected virtual BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            return new BaseActionPlanBuilder(GameEnvironment.ReelEngine, GameEnvironment.LineModel, GameEnvironment.LineRenderObject, "", GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator,
                Params.WildIcons, Params.ScatterIcons, new BaseWildEnumerator(1));
        }
    }
}
