namespace SOLMETOR.Areas.MachineScreen.LevelUp
{
    public enum AquireFriendPermissionPopupMode
    {
        Friends,
        LevelUp,
        Email
    }

    /// <summary>
    /// What a permission request follows; SLOT_GIFT is the daily gift of the slots.
    /// </summary>
    public enum ConnectFriendReason
    {
        SLOT_GIFT
    }
}
