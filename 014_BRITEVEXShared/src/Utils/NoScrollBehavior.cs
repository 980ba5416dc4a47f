/*
 * A scroll behavior in which every override is empty, so presses, moves, releases, cancels and
 * size updates are all ignored. CreateStaticGrid installs it to build a grid that stays fixed.
 */
using Evtero;
using Scene = Evtero.Scene;

namespace BRITEVEX.Shared.Utils
{
    public class NoScrollBehavior : Scene.ScrollBehavior
    {
        public override void Cancel()
        {
        }

        public override void Down(Vector2D position)
        {
        }

        public override void Move(Vector2D position, float dx, float dy, float dt)
        {
        }

        public override void Up(Vector2D position, float dx, float dy, float dt)
        {
        }

        public override void SetParams(Size scrollSize, Size contentSize)
        {
        }
    }
}
