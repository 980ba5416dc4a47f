/*
 * Supplies the Disco Daze action plan builder to the classic component pipeline, wiring it with
 * the game environment, the component parameters and the bonus icon list.
 */
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine.BaseGame;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using ReelsEngine;
using System;

using SOLMETOR.Areas.MachineScreen.Reels;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    class DiscoDazeActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public DiscoDazeActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        { 
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // Looks up the scene object with id Lines in the root scene; the builder receives it
            // as its lines scene object.
            var linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            
            // Passes an empty animation name and a BaseWildEnumerator built with 1, and
            // Params.BonusIcons feeds the bonus-icon renaming.
            return new DiscoDazeActionPlanBuilder(GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator, Params.GapIndex, String.Empty, GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator, GameEnvironment.SlotState, Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage, new BaseWildEnumerator(1), _betManager, GetAnticipationModel(), Params.BonusIcons);
        }
    }
}
