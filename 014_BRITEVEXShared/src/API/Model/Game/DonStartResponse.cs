/*
 * Reply model for DON_START. It wraps one DonObject holding the cards, balance, multiplier list
 * and game type; StartGameResponse reuses the same DonObject.
 */
namespace BRITEVEX.Shared.API.Model.Game
{
	public class DonObject
	{
		public int[] cards_array;
		public double don_balance;
		public int[] don_game_multiplayers;
		public int don_game_type;
	}

	public class DonStartResponse
	{
		public DonObject don_object;
	}
}
