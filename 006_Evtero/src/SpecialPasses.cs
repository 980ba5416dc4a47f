/*
 * Connects Game's per-frame work to the pass collections: each Do forwards the frame time to
 * Game's internal Update or Render. The Game constructor places these passes in UpdatePasses and
 * RenderPasses.
 */
namespace Evtero
{
    public class GameUpdatePass : AbstractPass
    {
        private readonly Game _game;

        public GameUpdatePass(Game game)
        {
            _game = game;
        }

        public override void Do(GameTime time)
        {
            _game.Update(time);
        }
    }

    public class GameRenderPass : AbstractPass
    {
        private readonly Game _game;

        public GameRenderPass(Game game)
        {
            _game = game;
        }

        public override void Do(GameTime time)
        {
            _game.Render(time);
        }
    }
}
