/*
 * Lists navigation targets; None and Tournaments alias Default and Tournamania, so they compare
 * equal.
 */
namespace BRITEVEX.Machines.Controllers.Events
{
	public enum ArenaDestination
	{
		Default,
		CollectFreeSpins,
		Tournamania,
		TournamaniaHistory,
		TournamaniaInfoAvatars,
		BackToLobbyTrigger,
		None = Default,
		Tournaments = Tournamania,
	}
}
