/*
 * Builds asset names for an icon, animated or static, and for its sound.
 */
namespace ReelsEngine
{
    public interface IIconNameConvention
    {
        string GetName(int iconIndex, bool isAnimated);
        string GetSoundName(int iconIndex);
    }
}
