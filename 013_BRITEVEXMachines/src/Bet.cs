/*
 * Holds one bet option's id, stake value and the user-level range enabling it.
 */
namespace BRITEVEX.Machines
{
	public class Bet : IFeature
	{
		public Bet()
		{
		}

		public int Id { get; set; }

		public double Value { get; set; }

		public int LevelId { get; set; }

		public int LevelDisable { get; set; }
	}
}
