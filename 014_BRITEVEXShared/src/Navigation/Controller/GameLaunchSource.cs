/*
 * Where a game was launched from. The values run from 0 to 7 in the declared order, and FromLobby
 * and OpenMachineMessages share Lobby's 0 and InAppMessage's 5.
 */
namespace BRITEVEX.Shared.Navigation.Controller
{
    public enum GameLaunchSource
    {
        Lobby,
        FreeSpins,
        Tournamania,
        InGameTournamania,
        MachineUnlockedPopup,
        InAppMessage,
        LobbyBanner,
        InfoSlotPanel,
        FromLobby = Lobby,
        OpenMachineMessages = InAppMessage
    }
}
