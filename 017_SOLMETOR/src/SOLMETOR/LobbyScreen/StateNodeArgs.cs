/*
 * Empty result markers plus controller-switch arguments; the game variant also carries a game id.
 */
namespace SOLMETOR.LobbyScreen
{
    public class InitTopControllerResult
    {

    }

    public class InitLobbyResult
    {

    }

    public class ChangeController<T>
	{
		public T Controller { get; set; }
	}

	public class ChangeControllerToGame<T> : ChangeController<T>
	{
		public int GameId { get; set; }
	}
}
