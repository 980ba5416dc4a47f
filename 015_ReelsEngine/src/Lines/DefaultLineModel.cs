/*
 * Builds drawable lines from three polyline sheets once, in the constructor. Paylines become open
 * polylines, while symbol bounds and reel bounds become closed ones, all white and of the given
 * width. Each getter indexes straight into the matching array or sheet, so an out-of-range index
 * throws. Because the drawable arrays keep sheet order, drawable i always matches entry i of its
 * sheet.
 */
using Evtero;
using Evtero.Graphics;
using Evtero.Graphics.Primitives;

namespace ReelsEngine.Lines
{
    public class DefaultLineModel : ILineModel
    {
        protected ColoringLine[] _drawableLines;
        protected ColoringLine[] _drawableSymbolsBound;
        protected ColoringLine[] _drawableReelsBound;

        protected PolylineSheet _linesData;
        protected PolylineSheet _symbolsBoundData;
        protected PolylineSheet _reelsBoundData;

        public DefaultLineModel(PolylineSheet linesData, PolylineSheet symbolsBoundData, PolylineSheet reelsBoundData, float lineWidth)
        {
            _linesData = linesData;
            _drawableLines = MakeColoringLine(linesData, lineWidth, false);

            _symbolsBoundData = symbolsBoundData;
            _drawableSymbolsBound = MakeColoringLine(_symbolsBoundData, lineWidth, true);

            _reelsBoundData = reelsBoundData;
            _drawableReelsBound = MakeColoringLine(_reelsBoundData, lineWidth, true);
        }

        /// <summary>
        /// Creates one ColoringLine per sheet entry, in sheet order, from that entry's points; an
        /// empty sheet yields an empty array.
        /// </summary>
        private ColoringLine[] MakeColoringLine(PolylineSheet linesData, float lineWidth, bool isClosedLine)
        {
            var coloringLines = new ColoringLine[linesData.Lines.Length];
            for (int i = 0; i < linesData.Lines.Length; i++)
            {
                coloringLines[i] = new ColoringLine(Color.White, new Polyline(linesData.Lines[i].Points, lineWidth, isClosedLine));
            }

            return coloringLines;
        }

        public virtual ColoringLine GetLine(int index)
        {
            return _drawableLines[index];
        }

        public virtual PolylineData GetLineData(int index)
        {
            return _linesData.Lines[index];
        }

        public virtual ColoringLine GetSymbolBoundLine(int index)
        {
            return _drawableSymbolsBound[index];
        }

        public virtual PolylineData GetSymbolBoundLineData(int index)
        {
            return _symbolsBoundData.Lines[index];
        }

        public virtual ColoringLine GetReelBoundLine(int index, int icon)
        {
            return _drawableReelsBound[index];
        }

        public virtual PolylineData GetReelBoundLineData(int reelIndex, int icon)
        {
            return _reelsBoundData.Lines[reelIndex];
        }

        /// <summary>
        /// Counts come from the drawable arrays built in the constructor, which have the same
        /// lengths as the sheets they were built from.
        /// </summary>
        public int LineCount
        {
            get
            {
                return _drawableLines.Length;
            }
        }

        public int SymbolBoundLineCount
        {
            get
            {
                return _drawableSymbolsBound.Length;
            }
        }

        public int ReelBoundLineCount
        {
            get
            {
                return _drawableReelsBound.Length;
            }
        }
    }
}
