/*
 * Creates the reel engine from the icon render objects, icon model, reel config and icon
 * enumerator already stored in GameEnvironment. It stores the engine there, then calls Initialize
 * and then Configure on it. Subclasses can override CreateReelEngine to build a different engine
 * from the same inputs.
 */
using Evtero;
using ReelsEngine;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ReelEngineComponent : SlotComponentBase
    {
        readonly Game _game;

        public Game Game
        {
            get { return _game; }
        }

        public ReelEngineComponent(Game game)
        {
            _game = game;
        }

        protected virtual ReelEngine CreateReelEngine(Game game)
        {
            return new ReelEngine(game, GameEnvironment.IconRenderObject, GameEnvironment.AnimIconRenderObject, GameEnvironment.IconModel,
                GameEnvironment.ReelConfig, GameEnvironment.IconEnumerator);
        }

        protected override void OnInitialize()
        {
            GameEnvironment.ReelEngine = CreateReelEngine(_game);
            GameEnvironment.ReelEngine.Initialize();
            GameEnvironment.ReelEngine.Configure();
        }
    }
}
