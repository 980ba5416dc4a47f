namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    public enum AnticipationType
    {
        ACCELERATION = 0,
        BRAKING = 1,
        OVERFLOW = 2
    }
}
