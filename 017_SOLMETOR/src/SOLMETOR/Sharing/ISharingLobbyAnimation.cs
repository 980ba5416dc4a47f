using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using Core;

namespace SOLMETOR.Sharing
{
    /// <summary>
    /// A sharing that, when the player doesn't share, still plays its room animation in the lobby.
    /// </summary>
    public interface ISharingLobbyAnimation
    {
        OperationResult<NewRoomUnlockedPopupDestination> Result { get; }
    }
}
