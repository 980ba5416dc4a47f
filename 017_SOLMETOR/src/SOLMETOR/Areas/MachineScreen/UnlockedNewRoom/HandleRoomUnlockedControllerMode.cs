namespace SOLMETOR.Areas.MachineScreen.UnlockedNewRoom
{
    public enum HandleRoomUnlockedControllerMode
    {
        Room,
        Machine
    }
}
