
/*
 * Three scopes; Auth, AppSession, Arena and LobbyScreen all equal Authenticated.
 */
namespace BRITEVEX.Shared
{
    public enum GameScope
    {
        Root,
        Authenticated,
        Game,
        Auth = Authenticated,
        AppSession = Authenticated,
        Arena = Authenticated,
        LobbyScreen = Authenticated
    }
}
