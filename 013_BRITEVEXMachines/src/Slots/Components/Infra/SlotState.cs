/*
 * Bit flags that combine; Regular with ShowingWins gives 0x9.
 */
namespace BRITEVEX.Machines.Slots.Components.Infra
{
	[System.Flags]
	public enum SlotState
	{
		Unknown = 0x0,
		Regular = 0x1,
		RegularFreespins = 0x2,
		GiftFreespins = 0x4,
		ShowingWins = 0x8
	}
}
