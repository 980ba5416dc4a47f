
/*
 * Pairs a text with a settable TextColor; the one-argument constructor sets the color to
 * TextColor.Green.
 */
namespace BRITEVEX.Shared.UI
{
    public class ColoredString
    {
        public ColoredString(string text) : this(text, TextColor.Green)
        {
        }

        public ColoredString(string text, TextColor color)
        {
            Text = text;
            Color = color;
        }

        public string Text { get; set; }

        public TextColor Color { get; set; }
    }
}
