/*
 * Request model for the DON_START call; it identifies the game by its id.
 */
namespace BRITEVEX.Shared.API.Model.Game
{
	// action: DON_START
	internal class DonStartRequest : AuthenticatedRequestBase
	{
		public int game_id;
		public readonly string cmd = "DON_START";
	}
}
