/*
 * Creates the WinterWinsReelEngine from the objects held in GameEnvironment. Each engine it
 * creates is added to _engineList before being returned; the icon model must be a
 * ClassicIconModel.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsReelEngineComponent : ClassicReelEngineComponent
    {
        public WinterWinsReelEngineComponent(Game game) : base(game)
        {
        }

        protected override ReelEngine CreateReelEngine(Game game)
        {
            var engine = new WinterWinsReelEngine(game, GameEnvironment.IconRenderObject, GameEnvironment.AnimIconRenderObject,
                (Areas.Machine.Reels.ClassicIconModel)GameEnvironment.IconModel, GameEnvironment.ReelConfig, GameEnvironment.IconEnumerator, GameEnvironment.GameStateMachine);
            _engineList.Add(engine);
            return engine;
        }
    }
}
