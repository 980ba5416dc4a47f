namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons
{
    public interface ILongClassicIconsEnumerator
    {
        int PrepareEnumerator(int reel, int line, int enumerationId);
    }
}
