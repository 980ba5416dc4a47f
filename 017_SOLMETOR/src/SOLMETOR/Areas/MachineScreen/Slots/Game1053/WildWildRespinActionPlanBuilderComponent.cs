/*
 * Plugs the respin action plan builder into the classic component pipeline. It finds the scene
 * object with id Lines and passes the game environment's reel engine, activators, slot state and
 * parameters to the builder. It also passes an empty animation name, a base wild enumerator built
 * with 1, and the injected balance component, which the builder needs to credit each respin win.
 */
using SOLMETOR.Core.Extensions;
using SF.Common;
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine;
using ReelsEngine.BaseGame;
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine.BaseGame.Config;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        private WildWildRespinBalanceComponent _balanceComponent;

        public WildWildRespinActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager, WildWildRespinBalanceComponent balanceComponent)
            : base(eventAggregator, betManager)
        {
            _balanceComponent = balanceComponent;
        }

        /// <summary>
        /// The builder is created with new here, so the respin balance component can only reach it
        /// through this constructor argument.
        /// </summary>
        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            SceneObject linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            return new WildWildRespinActionPlanBuilder(GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator, Params.GapIndex,
                                                       string.Empty, GameEnvironment.AnticipatorActivator,
                                                       GameEnvironment.WildActivator, GameEnvironment.FeatureActivator, GameEnvironment.SlotState,
                                                       Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage,
                                                       new BaseWildEnumerator(1), _betManager, GetAnticipationModel(),
                                                       _balanceComponent);
                                                   
        }
    }
}
