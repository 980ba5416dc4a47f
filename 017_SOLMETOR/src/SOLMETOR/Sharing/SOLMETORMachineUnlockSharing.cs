/*
 * Adds the new-room-unlocked popup's operation result to a machine-unlock sharing. The constructor
 * fixes the result, while the machine name and id go to the base sharing.
 */
using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using BRITEVEX.Machines.Controllers.Popups;
using Core;

namespace SOLMETOR.Sharing
{
    internal class SOLMETORMachineUnlockSharing : MachineUnlockSharing, ISharingLobbyAnimation
    {
        public OperationResult<NewRoomUnlockedPopupDestination> Result { get; private set; }

        public SOLMETORMachineUnlockSharing(string machineName, int machineId, OperationResult<NewRoomUnlockedPopupDestination> result)
            : base(machineName, machineId)
        {
            Result = result;
        }
    }
}
