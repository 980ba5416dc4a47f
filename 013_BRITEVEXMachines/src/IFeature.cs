/*
 * Features is a bit-flag set in which each value is a distinct power of two; IFeature holds
 * identifier fields.
 */
namespace BRITEVEX.Machines
{
	[System.Flags]
	public enum Features
	{
		Lines = 1,
		Bet = 2,
		Multiplier = 4,
		ExpansionWilds = 8,
		ReelMultiplier = 16,
		ExtendedReelSet = 32,
	}

	public interface IFeature
	{
		System.Int32 Id { get; set; }

		System.Int32 LevelId { get; set; }

		System.Int32 LevelDisable { get; set; }
	}
}
