/*
 * Wires the game-specific action plan builder and anticipation model to the scene. It finds the
 * Lines, BorderContainer, DarkReels and AnticipationReel objects by id and passes them, with the
 * game environment and params, into the builder and model constructors.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using SOLMETOR.Areas.Machine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
    internal class HippolytaActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public HippolytaActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager) : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            var linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            var bordersContainer = GameEnvironment.RootScene.FindById<SceneObject>("BorderContainer");
            var darkReels = GameEnvironment.RootScene.FindById<SceneObject>("DarkReels");

            // The animation name is passed as an empty string and the wild enumerator is built
            // with 1; the anticipation model comes from GetAnticipationModel and may be null.
            return new HippolytaActionPlanBuilder(GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator,
                Params.GapIndex, string.Empty, GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator,
                GameEnvironment.FeatureActivator, GameEnvironment.SlotState, Params.WildIcons, Params.ScatterIcons,
                Params.SlotInfoMessage, new BaseWildEnumerator(1), _betManager, GetAnticipationModel(), bordersContainer, darkReels);
        }

        protected override ClassicAnticipationModel GetAnticipationModel()
        {
            // The as cast yields null when the configured anticipation config isn't an
            // IClassicAnticipationConfig, and the method then returns null, so no anticipation
            // model is built.
            var anticipationConfig = GameEnvironment.GameConfig.AnticipationConfig as IClassicAnticipationConfig;
            // A GapIndex of -1 or lower means the game has no gap cells.
            var isGameWithGaps = Params.GapIndex > -1;
            var stateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);
            var anticipationBackContainer = GameEnvironment.RootScene.FindById<SceneObject>("AnticipationReel");

            if (anticipationConfig == null)
            {
                return null;
            }

            return new HippolytaAnticipationModel(GameEnvironment.ReelEngine, stateProvider, anticipationConfig,
                isGameWithGaps, anticipationBackContainer);
        }
    }
}
