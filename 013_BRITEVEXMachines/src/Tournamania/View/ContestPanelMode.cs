namespace BRITEVEX.Machines.Tournamania.View
{
	/// <summary>
	/// Normal is the zero value, so an unset mode means the regular panel.
	/// </summary>
	public enum ContestPanelMode
	{
		Normal,
		NoContest,
		LevelIsNotEnough,
		Maintenance,
		ContestIsFull,
		SaIsForbidden,
		Running,
		Announce,
		Idle,
		Finished,
		Closed,
		NoTierAvailable
	}
}
