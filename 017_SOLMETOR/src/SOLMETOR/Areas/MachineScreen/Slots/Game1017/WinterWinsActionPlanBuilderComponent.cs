/*
 * Builds the WinterWinsActionPlanBuilder, finding its scene objects by id in the root scene and
 * taking the rest from GameEnvironment and Params. The small, medium and big win sounds are listed
 * in that order because the builder picks entry 0, 1 or 2 by the size of the scatter pay. An empty
 * animation name is passed, so icons other than 0 get an empty name from GetAnimationName.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;
using ReelsEngine;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public WinterWinsActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager) : base(eventAggregator, betManager)
        {
        }

        protected override ReelsEngine.BaseGame.BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            var scatterSounds = new List<SoundPlayerSceneObject>()
            {
                GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("BgSmallWinSound"),
                GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("BgMediumWinSound"),
                GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("BgBigWinSound")
            };

            var lines = GameEnvironment.RootScene.FindById<SceneObject>("Lines");

            return new WinterWinsActionPlanBuilder(GameEnvironment.ReelEngine,lines,_eventAggregator,
                Params.GapIndex, string.Empty,
                GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator,
                GameEnvironment.SlotState, Params.WildIcons,Params.ScatterIcons, Params.SlotInfoMessage,
                new BaseWildEnumerator(1),_betManager
                ,GetAnticipationModel(),scatterSounds);
        }
    }
}
