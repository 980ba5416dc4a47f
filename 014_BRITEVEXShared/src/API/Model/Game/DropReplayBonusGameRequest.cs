/*
 * Request model that sends DISMISS_REPLAY_BONUS for the given game id.
 */
namespace BRITEVEX.Shared.API.Model.Game
{
	public class DropReplayBonusGameRequest : AuthenticatedRequestBase
	{
		public int game_id;
		public readonly string cmd = "DISMISS_REPLAY_BONUS";
	}
}
