/*
 * FreeType kerning modes with explicit values 0 to 2; KERNING_DEFAULT is 0.
 */
namespace Evtero.Internal.NativeBindings.FreeType
{
    public enum Kerning_Mode
    {
        KERNING_DEFAULT = 0,
        KERNING_UNFITTED = 1,
        KERNING_UNSCALED = 2,
    }
}
