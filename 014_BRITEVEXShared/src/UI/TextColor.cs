/*
 * Text colors numbered 0 to 4; Lightgreen is an alias of Green.
 */
namespace BRITEVEX.Shared.UI
{
    public enum TextColor
    {
        Red,
        Green,
        White,
        Yellow,
        Main,
        Lightgreen = Green
    }
}
