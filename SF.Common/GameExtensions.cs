using Evtero;

namespace SF.Common
{
    public static class GameExtensions
    {
        /// <summary>
        /// The area the game draws now: the slots game's coordinate system, else the graphics
        /// device's projection.
        /// </summary>
        public static RectangleF GetCurrentProjection(this Game game)
        {
            var slotsGame = game as SlotsGame;
            if (slotsGame != null)
            {
                var system = slotsGame.ScreenManager.CoordinateSystem;
                return new RectangleF(system.X, system.Y, system.Width, system.Height);
            }

            return game.GraphicsDevice.ProjectionState.Description.ParallelProjection;
        }
    }
}
