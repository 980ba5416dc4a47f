/*
 * Internal menu states: normal, or one of three panels open.
 */
namespace BRITEVEX.Machines.Tournamania.View
{
	internal enum ContestMenuMode
	{
		Normal,
		AllPrizesOpen,
		Top3Open,
		SwitchGamesOpen
	}
}
