/*
 * Win tiers zero to four; Regular and None alias Normal.
 */
namespace BRITEVEX.Machines.Networking.Model
{
	public enum WinType
	{
		Normal = 0,

		BigWin = 1,

		BigWinAndDust = 2,

		MegaWin = 3,

		Jackpot = 4,
		Regular = Normal,
		None = Normal,
	}
}
