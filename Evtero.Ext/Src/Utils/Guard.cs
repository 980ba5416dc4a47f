using System;
using System.Threading;

namespace Evtero.Src.Utils
{
    /// <summary>
    /// Checks that code runs on the thread it is meant for: the game thread (under any of its
    /// names) or any other one. Nothing is checked until Initialize is given the game thread.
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

            var onGameThread = environment.ManagedThreadId == Thread.CurrentThread.ManagedThreadId;
            if (onGameThread != (threadType == ThreadType.Game))
            {
                throw new InvalidOperationException(string.IsNullOrEmpty(message) ? string.Format("Expected to run on the {0} thread", threadType) : message);
            }
        }
    }
}
