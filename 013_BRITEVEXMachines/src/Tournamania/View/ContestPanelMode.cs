/*
 * Eight panel states; Running, Idle, Closed and NoTierAvailable alias existing values.
 */
namespace BRITEVEX.Machines.Tournamania.View
{
	public enum ContestPanelMode
	{
		Normal,
		NoContest,
		LevelIsNotEnough,
		Maintenance,
		ContestIsFull,
		SaIsForbidden,
		Announce,
		Finished,
		Running = Normal,
		Idle = NoContest,
		Closed = SaIsForbidden,
		NoTierAvailable = LevelIsNotEnough
	}
}
