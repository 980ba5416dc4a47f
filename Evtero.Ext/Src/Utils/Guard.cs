using System;

namespace Evtero.Src.Utils
{
    /// <summary>
    /// Checks that code runs on the thread it is meant for. Game and its other names are the
    /// game's thread, told as the engine tells it, by the game thread environment's managed thread
    /// id. NotMain only asks to be off the platform's main (UI) thread, where Android runs the
    /// activity: the game's thread never is that one, and it is not given here, so NotMain holds
    /// on any thread. Nothing is checked until Initialize is given the game thread.
    /// </summary>
    public static class Guard
    {
        public enum ThreadType
        {
            Game,
            NotMain,
            GameThread = Game,
            Main = Game,
            MainUi = Game,
            UI = Game
        }

        private static IThreadEnvironment _gameThreadEnvironment;

        public static void Initialize(IThreadEnvironment gameThreadEnvironment)
        {
            _gameThreadEnvironment = gameThreadEnvironment;
        }

        public static void EnsureThread(ThreadType threadType, string message = null)
        {
            var environment = _gameThreadEnvironment;
            if (environment == null)
            {
                return;
            }

            if (threadType != ThreadType.NotMain && environment.ManagedThreadId != Environment.CurrentManagedThreadId)
            {
                throw new InvalidOperationException(string.IsNullOrEmpty(message) ? string.Format("Expected to run on the {0} thread", threadType) : message);
            }
        }
    }
}
