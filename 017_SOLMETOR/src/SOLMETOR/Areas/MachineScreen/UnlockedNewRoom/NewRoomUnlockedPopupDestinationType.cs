namespace SOLMETOR.Areas.MachineScreen.UnlockedNewRoom
{
	public enum NewRoomUnlockedPopupDestinationType
	{
		None,
		Close,
		Show,
		ShowAndShare,
		ShowGame,
		ShowGameAndShare,
		Play,
		MachineList
	}
}
