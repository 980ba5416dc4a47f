/*
 * Supplies this slot's action plan builder to the classic component pipeline.
 * CreateActionPlanBuilder gathers the reel engine, activators and slot state from GameEnvironment,
 * and the gap index, icon lists and info message from Params. It also finds the "Lines" object in
 * the root scene, then passes all of these with the injected event aggregator and bet manager into
 * SparkleGlitterGleamActionPlanBuilder.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using System;
using Evtero.AudioPlayers;
using BRITEVEX.Machines.Resources;

namespace SOLMETOR.Slots.Game1030
{
    class SparkleGlitterGleamActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public SparkleGlitterGleamActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BRITEVEX.Machines.BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // The lines object is looked up by id in the root scene each time a builder is
            // created.
            var linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            return new SparkleGlitterGleamActionPlanBuilder(GameEnvironment.ReelEngine,
                              linesSceneObject,
                              _eventAggregator,
                              Params.GapIndex,
                              String.Empty,
                              GameEnvironment.AnticipatorActivator,
                              GameEnvironment.WildActivator,
                              GameEnvironment.FeatureActivator,
                              GameEnvironment.SlotState,
                              Params.WildIcons,
                              Params.ScatterIcons,
                              Params.SlotInfoMessage,
                              new BaseWildEnumerator(1),
                              _betManager,
                              GetAnticipationModel());
        }
    }
}
