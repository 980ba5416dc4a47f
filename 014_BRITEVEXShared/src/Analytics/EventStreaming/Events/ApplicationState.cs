
/*
 * App states, with the aliases lobby and Machine, plus a static holder whose public field keeps
 * the current state; that field is Lobby by default.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public enum ApplicationState
    {
        Lobby = 0,
        Game = 1,
        Unknown,
        LoadingFinished,
        lobby = Lobby,
        Machine = Game,
    }

    public static class ApplicationStateHolder
    {
        public static ApplicationState ApplicationState;
    }
}
