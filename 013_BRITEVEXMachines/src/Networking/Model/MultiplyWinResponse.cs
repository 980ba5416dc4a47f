namespace BRITEVEX.Machines.Networking.Model
{
	public class MultiplyWinResponse
	{
		public int[] CardsArray;

		public double Balance;

		public int[] Multipliers;

		public int GameType;
		
		// If true - this object is restored from server
		// not for true response row.
		public bool Restored;

		public bool Start;

		public bool Collect;
	}
}
