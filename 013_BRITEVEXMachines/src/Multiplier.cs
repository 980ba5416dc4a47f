/*
 * Holds one multiplier option's id, integer value and enabling level range.
 */
namespace BRITEVEX.Machines
{
	public class Multiplier : IFeature
	{
		public Multiplier()
		{
		}

		public int Id { get; set; }

		public int Value { get; set; }

		public int LevelId { get; set; }

		public int LevelDisable { get; set; }
	}
}
