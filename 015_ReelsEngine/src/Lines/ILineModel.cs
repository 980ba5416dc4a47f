/*
 * Supplies colouring lines and polyline data in three families: plain lines, symbol-bound lines
 * and reel-bound lines. Each family has its own count, and reel-bound lookups also take an icon.
 */
using Evtero.Graphics;

namespace ReelsEngine.Lines
{
    public interface ILineModel
    {
        ColoringLine GetLine(int index);
        PolylineData GetLineData(int index);
        int LineCount { get; }

        ColoringLine GetSymbolBoundLine(int index);
        PolylineData GetSymbolBoundLineData(int index);
        int SymbolBoundLineCount { get; }

        ColoringLine GetReelBoundLine(int index, int icon);
        PolylineData GetReelBoundLineData(int reelIndex, int icon);
        int ReelBoundLineCount { get; }
    }
}
