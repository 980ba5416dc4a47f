/*
 * Builds a GlyphBlock from a markup over an offset and count range.
 */
namespace Evtero.Text
{
    public interface IGlyphBlockCreator
    {
        GlyphBlock CreateGlyphBlock(Markup markup, int offset, int count);
    }
}
