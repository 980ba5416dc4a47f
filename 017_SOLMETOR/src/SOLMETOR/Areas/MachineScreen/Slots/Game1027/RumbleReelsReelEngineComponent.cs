/*
 * Creates this game's RumbleReelsReelEngine from the shared game environment parts and records it
 * in _engineList before returning it.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    internal class RumbleReelsReelEngineComponent : ClassicReelEngineComponent
    {
        public RumbleReelsReelEngineComponent(Game game) : base(game)
        {
        }

        #region Overrides

        protected override ReelEngine CreateReelEngine(Game game) 
        {
            // The explicit cast throws InvalidCastException if the environment's icon model is not
            // a ClassicIconModel.
            var reelEngine = new RumbleReelsReelEngine(game, GameEnvironment.IconRenderObject, GameEnvironment.AnimIconRenderObject, (ClassicIconModel)GameEnvironment.IconModel, GameEnvironment.ReelConfig, GameEnvironment.IconEnumerator, GameEnvironment.GameStateMachine);
            _engineList.Add(reelEngine);
            return reelEngine;
        }

        #endregion
    }
}
