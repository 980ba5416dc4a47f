/*
 * Creates the respin reel engine, so the action plan builder's cast to WildWildRespinReelEngine
 * succeeds. The game environment's icon model is cast to ClassicIconModel, and the cast throws if
 * the model is another type.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using Evtero;
using ReelsEngine;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinReelEngineComponent : LongClassicReelEngineComponent
    {
        public WildWildRespinReelEngineComponent(Game game): base(game)
        {
        }
        
        protected override ReelEngine CreateReelEngine(Game game)
        {
            var engine = new WildWildRespinReelEngine(game,
                                          GameEnvironment.IconRenderObject,
                                          GameEnvironment.AnimIconRenderObject,
                                          (ClassicIconModel)GameEnvironment.IconModel,
                                          GameEnvironment.ReelConfig,
                                          GameEnvironment.IconEnumerator,
                                          GameEnvironment.GameStateMachine);

            // The engine is registered in the inherited _engineList before being returned.
            _engineList.Add(engine);
            return engine;
        }
    }
}
