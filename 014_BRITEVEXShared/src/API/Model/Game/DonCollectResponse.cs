/*
 * Models for the DON_COLLECT call. The request names the game by id, and the reply carries only
 * the resulting balance.
 */
using BRITEVEX.Shared.API.Infra;

namespace BRITEVEX.Shared.API.Model.Game
{
	// action: DON_COLLECT
	public class DonCollectRequest : AuthenticatedRequestBase
	{
		public int game_id;
		public readonly string cmd = "DON_COLLECT";
	}

	public class DonCollectResponse
	{
		public double balance;
	}
}
