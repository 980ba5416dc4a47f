/*
 * Models for the DON_NEXT call. The request sends the game, the DON game type and the user's
 * selection, and the reply returns the cards and the DON balance.
 */
namespace BRITEVEX.Shared.API.Model.Game
{
	// action: DON_NEXT
	internal class DonNextRequest : AuthenticatedRequestBase
	{
		public int game_id;
		public int don_game_type;
		public int user_select;
		public readonly string cmd = "DON_NEXT";
	}

	public class DonNextResponse
	{
		public int[] cards_array;
		public double don_balance;
	}
}
