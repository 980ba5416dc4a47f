/*
 * Replaces the classic component's reel engine with a CrazyCloverReelEngine, wired from
 * GameEnvironment's icon renderers, icon model, reel config, icon enumerator and game state
 * machine.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using ReelsEngine;
using R = SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    internal class CrazyCloverReelEngineComponent : ClassicReelEngineComponent
    {
        public CrazyCloverReelEngineComponent(Game game) : base(game)
        {
        }

        protected override ReelEngine CreateReelEngine(Game game)
        {
            // The as cast passes null when the environment's icon model is not a ClassicIconModel.
            var classicReelEngine = new CrazyCloverReelEngine(game, GameEnvironment.IconRenderObject, GameEnvironment.AnimIconRenderObject,
                GameEnvironment.IconModel as R.ClassicIconModel, GameEnvironment.ReelConfig,
                GameEnvironment.IconEnumerator, GameEnvironment.GameStateMachine);
            // The engine is recorded in the base component's _engineList before it is returned.
            _engineList.Add(classicReelEngine);
            return classicReelEngine;
        }
    }
}
