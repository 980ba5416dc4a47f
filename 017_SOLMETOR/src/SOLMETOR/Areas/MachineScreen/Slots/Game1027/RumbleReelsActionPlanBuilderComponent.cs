/*
 * Builds the Rumble Kingdom action plan builder: CreateActionPlanBuilder collects the lines scene
 * object, reel engine, activators and slot state from GameEnvironment, the gap, wild, scatter and
 * info settings from Params, a wild enumerator for the WILD icon and the game's own anticipation
 * model, and passes them to RumbleReelsActionPlanBuilder.
 */
using System;
using SOLMETOR;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using ReelsEngine.BaseGame;
using Evtero;
using Evtero.Scene.V2;
using ReelsEngine;
using BRITEVEX.Machines;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using XLog;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    /// <summary>
    /// Action plan строителен компонент за Rumble Kingdom 
    /// </summary>
    internal class RumbleReelsActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public RumbleReelsActionPlanBuilderComponent(
            MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {}

        /// <summary>
        /// Създаване на ActionPlanBuilder за конкртена машина, като конструктора му е специално за машината
        /// </summary>
        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // The scene object with id "Lines" is what the builder later shows and hides win lines
            // on.
            SceneObject linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");

            // An empty animation name is passed because the builder's GetAnimationName override
            // picks "light", "fast" or "slow" per icon without it.
            return new RumbleReelsActionPlanBuilder(
                GameEnvironment.ReelEngine,
                linesSceneObject,
                _eventAggregator,
                Params.GapIndex,
                string.Empty,
                GameEnvironment.AnticipatorActivator,
                GameEnvironment.WildActivator,
                GameEnvironment.FeatureActivator,
                GameEnvironment.SlotState,
                Params.WildIcons,
                Params.ScatterIcons,
                Params.SlotInfoMessage,
                new BaseWildEnumerator((int)ReelsEngine.Constants.GameIcon.WILD),
                _betManager,
                GetAnticipationModel());
        }

        /// <summary>
        /// Създаване на модела за пре-анимация - специфичен клас за тази игра
        /// </summary>
        protected override ClassicAnticipationModel GetAnticipationModel()
        {
            IClassicAnticipationConfig anticipationConfig = GameEnvironment.GameConfig.AnticipationConfig as IClassicAnticipationConfig;

            bool isGameWithGaps = Params.GapIndex > -1;

            DefaultReelStateProvider reelStateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);

            // When the configured anticipation config is not an IClassicAnticipationConfig, the
            // as-cast gives null and no model is built.
            if (anticipationConfig == null)
            {
                return null;
            }

            // The new model starts with PriorityEnable false, so its reels stop in plain index
            // order until SetPriorityEnable turns priority on.
            return new RumbleReelsAnticipationModel(
                GameEnvironment.ReelEngine, reelStateProvider, anticipationConfig, isGameWithGaps);
        }
    }
}
