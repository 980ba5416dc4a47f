namespace SOLMETOR.Areas.MachineScreen.LevelUp
{
    public enum AquireFriendPermissionPopupMode
    {
        Friends,
        LevelUp,
        Email
    }
}
