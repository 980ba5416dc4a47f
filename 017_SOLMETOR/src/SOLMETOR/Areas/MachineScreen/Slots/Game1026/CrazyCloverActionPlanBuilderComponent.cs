/*
 * Wires the respin builder and its anticipation model into the machine screen.
 * CreateActionPlanBuilder pulls the reel engine, scene objects, activators and slot state from
 * GameEnvironment and the game params. It takes its anticipation model from GetAnticipationModel,
 * so the builder and its anticipation data work on one CrazyCloverAnticipationModel instance.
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
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Common.Model;
using SF.Common;
using BRITEVEX.Shared;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    /// <summary>
    /// Дополняет ActionPlanBuilder рил-машины
    /// </summary>
    class CrazyCloverActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public CrazyCloverActionPlanBuilderComponent(
            MachinesEventAggregator eventAggregator,
            BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // Passes the root scene object with id Lines, an empty animation name and a
            // BaseWildEnumerator built with 1.
            var linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            return new CrazyCloverActionPlanBuilder(GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator, Params.GapIndex, string.Empty,
               GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator, GameEnvironment.SlotState, Params.WildIcons, Params.ScatterIcons,
               Params.SlotInfoMessage, new BaseWildEnumerator(1), _betManager, GetAnticipationModel());
        }

        protected override ClassicAnticipationModel GetAnticipationModel()
        {
            // The as-cast yields null when the game config holds a different kind of anticipation
            // config.
            var anticipationConfig = GameEnvironment.GameConfig.AnticipationConfig as IClassicAnticipationConfig;
            // A GapIndex of -1 or lower means no gaps; 0 and above marks the game as having gaps.
            var isGameWithGaps = Params.GapIndex > -1;
            var reelStateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);
            return new CrazyCloverAnticipationModel(GameEnvironment.ReelEngine, reelStateProvider, anticipationConfig, isGameWithGaps);
        }
    }
}
