/*
 * Produces a Markup from token lines, bounds, and an offset and count range.
 */
namespace Evtero.Text
{
    public interface IMarkupCreator
    {
        Markup CreateMarkup(GlyphLine[] tokens, Size bounds, int offset, int count);
    }
}
