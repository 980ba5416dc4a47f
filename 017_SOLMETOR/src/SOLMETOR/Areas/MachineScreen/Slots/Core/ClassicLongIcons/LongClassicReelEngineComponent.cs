/*
 * Creates the long-icon reel engine from the shared GameEnvironment objects and records it in the
 * component's engine list.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;
using Evtero;
using Evtero.Components;
namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons {
    internal class LongClassicReelEngineComponent : ClassicReelEngineComponent {
        public LongClassicReelEngineComponent(Game game) : base(game) {
        }

        protected override ReelsEngine.ReelEngine CreateReelEngine(Game game) {
            // GameEnvironment.IconModel must be a ClassicIconModel, or the cast throws
            // InvalidCastException.
            var engine = new LongClassicReelEngine(game, GameEnvironment.IconRenderObject,
                GameEnvironment.AnimIconRenderObject, (ClassicIconModel) GameEnvironment.IconModel, GameEnvironment.ReelConfig, GameEnvironment.IconEnumerator, GameEnvironment.GameStateMachine);
            _engineList.Add(engine);
            return engine;
        }
    }
}
