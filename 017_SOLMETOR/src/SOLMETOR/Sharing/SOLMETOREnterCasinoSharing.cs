/*
 * Extends the enter-casino sharing with the operation result of the new-room-unlocked popup. The
 * result is set once by the constructor and is read-only afterwards.
 */
using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using Core;

namespace SOLMETOR.Sharing
{
    public class SOLMETOREnterCasinoSharing : EnterCasinoSharing, ISharingLobbyAnimation
    {
        public OperationResult<NewRoomUnlockedPopupDestination> Result { get; private set; }

        public SOLMETOREnterCasinoSharing(int roomId, string casinoName, OperationResult<NewRoomUnlockedPopupDestination> result)
            : base(roomId, casinoName)
        {
            Result = result;
        }
    }
}
