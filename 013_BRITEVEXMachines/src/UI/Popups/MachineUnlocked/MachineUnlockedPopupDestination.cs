/*
 * Three destinations; the extra names alias None, PlayNow and BackToLobby.
 */
namespace BRITEVEX.Machines.UI.Popups.MachineUnlocked
{
	public enum MachineUnlockedPopupDestination
	{
		None,
		PlayNow,
		BackToLobby,
		Close = None,
		Play = PlayNow,
		GoToGame = PlayNow,
		Back = BackToLobby,
		GotoLobby = BackToLobby
	}
}
