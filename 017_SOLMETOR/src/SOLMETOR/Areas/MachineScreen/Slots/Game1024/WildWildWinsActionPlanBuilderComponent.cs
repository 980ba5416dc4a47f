/*
 * Builds the WildWildWins action plan builder from GameEnvironment and Params. It passes the
 * "Lines" scene object from the root scene, an empty animation name and a BaseWildEnumerator built
 * with 1. WildWildWinsRegularSpinAnimationComponent casts the builder it receives to
 * WildWildWinsActionPlanBuilder and falls back to classic animations when the cast fails, so the
 * respin paths depend on this builder being the one created.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    class WildWildWinsActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public WildWildWinsActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            SceneObject linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            return new WildWildWinsActionPlanBuilder(
                GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator,
                Params.GapIndex, string.Empty,
                GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator,
                GameEnvironment.SlotState, Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage,
                new BaseWildEnumerator(1),
                _betManager,
                GetAnticipationModel()
                );
        }
    }
}
