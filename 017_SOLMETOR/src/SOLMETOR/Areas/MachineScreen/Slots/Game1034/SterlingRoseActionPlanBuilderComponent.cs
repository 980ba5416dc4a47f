/*
 * Builds the spin stop plan for this slot game. The overridden factory passes a
 * SterlingRoseActionPlanBuilder the shared game environment, the scene object with id "Lines", the
 * reel side neon objects and an anticipation model. The model is created only when the game's
 * anticipation config implements IClassicAnticipationConfig; otherwise null is passed in its
 * place. A separate event aggregator is kept so the model can subscribe to stop events.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
    class SterlingRoseActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        /// <summary>
        /// Passed only to the anticipation model, which listens to its Stop event; the base class's
        /// _eventAggregator goes to the plan builder instead.
        /// </summary>
        private readonly MachinesEventAggregator _machinesEventAggregator;

        public SterlingRoseActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager, MachinesEventAggregator machinesEventAggregator) : base(eventAggregator, betManager)
        {
            _machinesEventAggregator = machinesEventAggregator;
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            SceneObject scene = GameEnvironment.RootScene.FindById<SceneObject>("Lines");

            return new SterlingRoseActionPlanBuilder(GameEnvironment.ReelEngine, scene, _eventAggregator,
                                                     Params.GapIndex, string.Empty, GameEnvironment.AnticipatorActivator, 
                                                     GameEnvironment.WildActivator,
                                                     GameEnvironment.FeatureActivator, GameEnvironment.SlotState, 
                                                     Params.WildIcons, Params.ScatterIcons,                                                     
                                                     Params.SlotInfoMessage, new BaseWildEnumerator(1), _betManager, GetAnticipationModel(), GetReelsNeons());
        }

        /// <summary>
        /// Collects ReelSideColor0, ReelSideColor1 and so on in order, stopping at the first id for
        /// which FindById returns null. Numbering 0, 1, 3 yields two objects, and a missing
        /// ReelSideColor0 yields an empty list.
        /// </summary>
        private List<SceneObject> GetReelsNeons()
        {
            List<SceneObject> result = new List<SceneObject>();
            int i = 0;
            SceneObject neon = GameEnvironment.RootScene.FindById<SceneObject>(string.Format("ReelSideColor{0}", i));
            while (neon != null)
            {
                result.Add(neon);
                i++;
                neon = GameEnvironment.RootScene.FindById<SceneObject>(string.Format("ReelSideColor{0}", i));
            }
            return result;
        }

        protected override ClassicAnticipationModel GetAnticipationModel()
        {
            IClassicAnticipationConfig anticipConfig = GameEnvironment.GameConfig.AnticipationConfig as IClassicAnticipationConfig;
            // A GapIndex of -1 or lower marks reels without gap positions.
            bool isGameWithGaps = Params.GapIndex > -1;
            DefaultReelStateProvider stateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);

            return anticipConfig == null
                       ? null
                       : new SterlingRoseAnticipationModel(GameEnvironment.ReelEngine, stateProvider, anticipConfig, _machinesEventAggregator, isGameWithGaps);
        }
    }
}
