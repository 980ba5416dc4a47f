/*
 * Internal phases of a player icon flip: start, normal, finish.
 */
namespace BRITEVEX.Machines.Tournamania.View
{
	internal enum PlayerIconState
	{
		FlipStart,
		Normal,
		FlipFinish
	}
}
