using System.Threading.Tasks;

namespace Evtero.Ext
{
    public static class GameExtensions
    {
        /// <summary>
        /// The game thread's environment; awaiting it continues on the game thread.
        /// </summary>
        public static IThreadEnvironment SwitchContext(this Game game)
        {
            return game.Platform.GameThreadEnvironment;
        }

        /// <summary>
        /// Completes after the given milliseconds of game time counted by the pulse.
        /// </summary>
        public static Task Wait(this int milliseconds, IFramePulse pulseSource)
        {
            return GameTimer.Wait(milliseconds, pulseSource);
        }
    }
}
