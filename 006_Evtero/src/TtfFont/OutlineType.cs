namespace Evtero.TtfFont
{
    public enum OutlineType
    {
        None, // No outline, most speed
        Normal, // Default outline
        Outside, // Outside only, no glyph
        Inside // Inside only, with glyph fill
    }
}
