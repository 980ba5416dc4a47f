/*
 * Supplies the symbol id shown at each reel and enumeration index, turning runs of a repeated
 * symbol index into multi-cell symbols. SetSpinedReels keeps a raw copy of the spun strips and
 * rewrites a working copy with substitute and complex ids. Win lines are filled through
 * SetWinIndex or SetWinTapes and tied to enumeration ids through SetMappedWinIndex; once every
 * line of a group's stop reel is mapped, MapWinSymbols rewrites the win tapes, records top and
 * bottom corrections and reports anchors and drawable ids to the two systems. GetNext answers from
 * win tapes, then top corrections, then the spun strip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using ReelsEngine.Systems;

namespace ReelsEngine
{
    public class SymbolEnumerator : IIconEnumerator, ISymbolPlacementSystemAware, IEntityCacheSystemAware
    {
        /// <summary>
        /// Both systems must be assigned before MapWinSymbols runs, since it calls them directly.
        /// </summary>
        public SymbolPlacementSystem SymbolPlacementSystem { get; set; }

        public EntityCacheMappingSystem EntityCacheMappingSystem { get; set; }

        #region Fields

        readonly int _reelCount;

        readonly int _lineCount;

        /// <summary>
        /// Symbols grouped by Index, each array sorted by SymbolComparer so the largest area comes
        /// first; only keys of this dictionary are treated as symbols by the mapping code.
        /// </summary>
        readonly IDictionary<int, Symbol[]> _symbols;

        /// <summary>
        /// Number of reel groups; the arrays below hold one entry per group.
        /// </summary>
        readonly int _symbolReelsCount;

        /// <summary>
        /// Lowest and highest reel of each group; a symbol may reach no further right than the
        /// group's highest reel.
        /// </summary>
        readonly int[] _firstSymbolReel;

        readonly int[] _lastSymbolReel;

        /// <summary>
        /// Last reel listed in each group; a complete line mask on it triggers MapWinSymbols for
        /// the group.
        /// </summary>
        readonly int[] _stopSymbolsReel;

        /// <summary>
        /// Groups of reel indices that multi-cell symbols may span.
        /// </summary>
        readonly int[][] _symbolReels;

        /// <summary>
        /// Unmodified copy of the spun strips, read by the correction passes after _spinedReels has
        /// been rewritten.
        /// </summary>
        int[][] _originalReels;

        int[][] _spinedReels;

        /// <summary>
        /// Per reel, the symbol id for each visible line; -1 marks unset cells, which MapWinSymbols
        /// skips.
        /// </summary>
        readonly int[][] _winTapes;

        /// <summary>
        /// Per reel and line, the enumeration id at which that win line is drawn; uint.MaxValue
        /// means unmapped.
        /// </summary>
        readonly uint[][] _mappedWinIndex;

        /// <summary>
        /// Per reel bit set of lines mapped so far, bit l standing for line l.
        /// </summary>
        readonly int[] _mappedLinesMask;

        /// <summary>
        /// Bits 0..lineCount-1 set, e.g. 0b111 (7) for three lines.
        /// </summary>
        readonly int _allLinesMask;

        /// <summary>
        /// Per reel base enumeration id set when its group is mapped: top correction ids are base +
        /// lineCount + 1 + j and bottom ones base - j.
        /// </summary>
        readonly uint[] _enumerationCache;

        /// <summary>
        /// Per reel ids for top correction rows, returned by GetNext when an id matches
        /// _mappedTopCorrectionIndex.
        /// </summary>
        readonly int[][] _topCorrectionTapes;

        readonly uint[][] _mappedTopCorrectionIndex;

        /// <summary>
        /// Ids already sent to the placement system as bottom corrections; the bottom pass skips
        /// them.
        /// </summary>
        readonly uint[][] _mappedBottomCorrectionIndex;

        public const int NonDrawableIconId = -1;

        #endregion

        #region Properties

        public int[][] OriginalReels
        {
            get { return _originalReels; }
        }

        protected uint [] EnumerationCache
        {
            get { return _enumerationCache; }
        }

        protected uint [][] MappedBottomCorrectionIndex
        {
            get { return _mappedBottomCorrectionIndex; }
        }

        protected uint [][] MappedTopCorrectionIndex
        {
            get { return _mappedTopCorrectionIndex; }
        }

        protected uint [][] MappedWinIndex
        {
            get { return _mappedWinIndex; }
        }

        protected int [][] TopCorrectionTapes
        {
            get { return _topCorrectionTapes; }
        }

        protected int[][] SpinedReels
        {
            get { return _spinedReels; }
        }

        public int ReelCount
        {
            get { return _reelCount; }
        }

        public int LineCount
        {
            get { return _lineCount; }
        }

        public int[][] WinTapes
        {
            get { return _winTapes; }
        }

        /// <summary>
        /// Given a reel index, returns the id the correction passes put in place of a repeated
        /// symbol index on that reel.
        /// </summary>
        readonly System.Func<int, int> _correctFunction;

        #endregion

        #region Constructors

        public SymbolEnumerator(int reelCount, int lineCount, IEnumerable<Symbol> symbols, System.Func<int, int> correctFunction, int[][] symbolReels = null)
        {
            _reelCount = reelCount;
            _lineCount = lineCount;

            var symbolsArray = symbols.ToArray();

            var iconDictionary = new Dictionary<int, List<Symbol>>();
            foreach (Symbol symbol in symbolsArray)
            {
                List<Symbol> iconList;
                if (!iconDictionary.TryGetValue(symbol.Index, out iconList))
                {
                    iconList = new List<Symbol>();
                    iconDictionary[symbol.Index] = iconList;
                }
                iconList.Add(symbol);
            }

            var symbolComparer = new SymbolComparer();

            foreach (var pair in iconDictionary)
            {
                pair.Value.Sort(symbolComparer);
            }

            _symbols = new Dictionary<int, Symbol[]>(iconDictionary.Count);
            foreach (var pair in iconDictionary)
            {
                _symbols[pair.Key] = pair.Value.ToArray();
            }

            _correctFunction = correctFunction;

            // With no groups given, each reel forms its own group, so every symbol must be one
            // reel wide.
            if (symbolReels == null)
            {
                symbolReels = new int[_reelCount][];
                for (int i = 0; i < reelCount; i++)
                {
                    symbolReels[i] = new int[] { i };
                }
            }

            _symbolReelsCount = symbolReels.Length;
            _firstSymbolReel = new int[symbolReels.Length];
            _lastSymbolReel = new int[symbolReels.Length];
            _stopSymbolsReel = new int[symbolReels.Length];
            for (int i = 0; i < symbolReels.Length; i++)
            {
                _firstSymbolReel[i] = symbolReels[i].Min();
                _lastSymbolReel[i] = symbolReels[i].Max();
                // The stop reel is the last listed entry, not necessarily the highest: group {2,
                // 0, 1} has first 0, last 2 and stop reel 1.
                _stopSymbolsReel[i] = symbolReels[i].Last();
            }

            _symbolReels = symbolReels;

            _enumerationCache = new uint[_reelCount];

            _winTapes = CreateArray<int>(reelCount, lineCount, -1);
            _mappedWinIndex = CreateArray<uint>(reelCount, lineCount, uint.MaxValue);
            _mappedLinesMask = new int[_reelCount];
            for (int i = 0; i < _lineCount; i++)
            {
                _allLinesMask |= 1 << i;
            }

            _topCorrectionTapes = CreateArray<int>(reelCount, lineCount, -1);
            _mappedTopCorrectionIndex = CreateArray<uint>(reelCount, lineCount, uint.MaxValue);

            _mappedBottomCorrectionIndex = CreateArray<uint>(reelCount, lineCount, uint.MaxValue);
        }

        #endregion

        #region IIconEnumerator implementation

        public void SetInitialReels(List<List<int>> initialReels)
        {
            for (int r = 0; r < _reelCount; r++)
            {
                for (int l = 0; l < _lineCount; l++)
                {
                    // Only the first lineCount entries of each inner list are copied; each list
                    // must hold at least that many.
                    _winTapes[r][l] = initialReels[r][l];
                }
            }
        }

        public void SetSpinedReels(List<List<int>> spinedReels)
        {
            // Two separate conversions give independent arrays: MapFullSymbols rewrites
            // _spinedReels while _originalReels keeps the raw strip.
            _spinedReels = ToArray(spinedReels);
            _originalReels = ToArray(spinedReels);

            MapFullSymbols(_spinedReels);
        }

        public virtual int GetNext(int reelIndex, uint enumerationIndex)
        {
            // Lookups run in order: win line mapping, then top correction, then the spun strip
            // wrapped by its length, e.g. index 45 on a 20-entry strip reads entry 5.
            // SetSpinedReels must have run first.
            int winIndex = Array.FindIndex(_mappedWinIndex[reelIndex], arg => arg == enumerationIndex);
            if (winIndex != -1)
            {
                return _winTapes[reelIndex][winIndex];
            }
                
            int topCorrectionIndex = Array.FindIndex(_mappedTopCorrectionIndex[reelIndex], arg => arg == enumerationIndex);
            if (topCorrectionIndex != -1)
            {
                return _topCorrectionTapes[reelIndex][topCorrectionIndex];
            }

            int index = (int)(enumerationIndex % _spinedReels[reelIndex].Length);
            return _spinedReels[reelIndex][index];
        }

        public int GetInitial(int reelIndex, uint enumerationIndex)
        {
            return GetNext(reelIndex, enumerationIndex);
        }

        public virtual void SetWinTapes(int reel, System.Collections.Generic.IEnumerable<int> tapes)
        {
            // Replaces the whole tape for the reel, so its length is that of the given sequence.
            _winTapes[reel] = tapes.ToArray();
        }
        #endregion

        public void SetWinIndex(int reel, int line, int winIndex)
        {
            _winTapes[reel][line] = winIndex;
        }

        public void SetMappedWinIndex(int reel, int line, uint enumerationId)
        {
            _mappedWinIndex[reel][line] = enumerationId;

            // The bit is set on the reel whatever group it belongs to; the mask is checked only
            // when the reel is a group's stop reel.
            for (int symbolReelsIndex = 0; symbolReelsIndex < _symbolReelsCount; symbolReelsIndex++)
            {
                _mappedLinesMask[reel] |= 1 << line;
                if (reel == _stopSymbolsReel[symbolReelsIndex])
                {
                    // An incomplete stop reel ends the call; mapping waits for the remaining
                    // lines.
                    if ((_mappedLinesMask[reel] & _allLinesMask) != _allLinesMask)
                        return;

                    // Masks are cleared for every reel of the group so a later round of mappings
                    // starts from an empty mask.
                    foreach (int reelIndex in _symbolReels[symbolReelsIndex])
                        _mappedLinesMask[reelIndex] = 0;

                    foreach (int reelIndex in _symbolReels[symbolReelsIndex])
                    {
                        _enumerationCache[reelIndex] = enumerationId - (uint)(_lineCount - line);
                    }
                    MapWinSymbols(symbolReelsIndex);

                    break;
                }
            }
        }

        protected virtual void MapWinSymbols(int symbolReels)
        {
            int firstSymbolReel = _firstSymbolReel[symbolReels];
            int lastSymbolReel = _lastSymbolReel[symbolReels];

            int maxTopOffset = 0;
            int maxBottomOffset = 0;
            for (int line = 0; line < _lineCount; line++)
            {
                for (int reelIndex = firstSymbolReel; reelIndex <= lastSymbolReel; reelIndex++)
                {
                    if (_winTapes[reelIndex][line] == -1)
                        continue;

                    Symbol[] symbols;
                    _symbols.TryGetValue(_winTapes[reelIndex][line], out symbols);

                    if (symbols == null)
                        continue;

                    int symbolWidth = 1;
                    // Width counts equal neighbours to the right within the group: ids 5, 5, 5 on
                    // reels 0–2 give width 3 at reel 0.
                    while ((reelIndex + symbolWidth) <= lastSymbolReel && _winTapes[reelIndex][line] == _winTapes[reelIndex + symbolWidth][line])
                    {
                        symbolWidth++;
                    }

                    // Lists are sorted largest area first, so among symbols of this width the
                    // tallest is taken.
                    Symbol symbol = symbols.FirstOrDefault(s => s.Width == symbolWidth);

                    if (symbol == null)
                        continue;

                    int lineOffset = 0;
                    // Rows are overwritten with the substitute id while the next row on the run's
                    // first reel still holds the raw index; lineOffset ends as the number of rows
                    // covered.
                    do
                    {
                        for (int i = reelIndex; i < reelIndex + symbolWidth; i++)
                        {
                            _winTapes[i][line + lineOffset] = symbol.SubstituteId;
                        }
                        lineOffset++;
                    }
                    while (line + lineOffset < _lineCount && _winTapes[reelIndex][line + lineOffset] == symbol.Index);

                    // A positive value counts symbol rows lying outside the lines; zero or less
                    // means the run is at least as tall as the symbol.
                    int verticalCorrection = symbol.Height - lineOffset;

                    if (verticalCorrection <= 0)
                    {
                        // The first row of the run's first reel gets the complex id.
                        _winTapes[reelIndex][line] = symbol.ComplexIndex;
                        MapCache(reelIndex, line, symbol);

                        // Rows beyond the symbol's height get the raw index back: height 2 over a
                        // 3-row run (verticalCorrection -1) restores row line + 2.
                        for (int i = verticalCorrection; i < 0; i++)
                        {
                            for (int j = reelIndex; j < reelIndex + symbolWidth; j++)
                            {
                                _winTapes[j][line + lineOffset + i] = symbol.Index;
                            }
                        }

                        continue;
                    }

                    if (line == 0)
                    {
                        maxTopOffset = Math.Max(maxTopOffset, verticalCorrection);

                        Fill(_topCorrectionTapes, reelIndex, 0, verticalCorrection, symbol.Width, symbol.SubstituteId);
                        _topCorrectionTapes[reelIndex][verticalCorrection - 1] = symbol.ComplexIndex;

                        for (int i = reelIndex; i < reelIndex + symbolWidth; i++)
                        {
                            for (int j = 0; j < verticalCorrection; j++)
                            {
                                uint enumerationIndex = _enumerationCache[i] + (uint)(j + 1 + _lineCount);
                                _mappedTopCorrectionIndex[i][j] = enumerationIndex;
                            }
                        }

                        MapCache(reelIndex, -verticalCorrection, symbol);
                    }
                    else
                    {
                        // Any other short run is drawn through bottom ids base - 0 .. base -
                        // (verticalCorrection - 1) on each reel of the run, all with the
                        // substitute id.
                        maxBottomOffset = Math.Max(maxBottomOffset, verticalCorrection);
                        _winTapes[reelIndex][line] = symbol.ComplexIndex;

                        for (int i = reelIndex; i < reelIndex + symbolWidth; i++)
                        {
                            for (int j = 0; j < verticalCorrection; j++)
                            {
                                uint enumerationIndex = _enumerationCache[i] - (uint)j;
                                _mappedBottomCorrectionIndex[i][j] = enumerationIndex;
                                SymbolPlacementSystem.SetDrawableId(symbol.SubstituteId, i, enumerationIndex);
                            }
                        }

                        MapCache(reelIndex, line, symbol);
                    }
                   
                }
            }

            // Top pass: at each top row id, where the original strip holds the same symbol index
            // at lineIndex - 1 and lineIndex, the row gets the correct function's id, unless a top
            // correction is already mapped there.
            for (int i = 0; i < _lineCount; i++)
            {
                bool topCorrection = false;
                for (int reelIndex = firstSymbolReel; reelIndex <= lastSymbolReel; reelIndex++)
                {
                    uint lineIndex = _enumerationCache[reelIndex] + (uint)(i + 1 + _lineCount);
                    
                    if (_mappedTopCorrectionIndex[reelIndex][i] == lineIndex)
                        continue;

                    int symbolIndex1 = (int)((lineIndex - 1) % _originalReels[reelIndex].Length);
                    int value1 = _originalReels[reelIndex][symbolIndex1];
                    int symbolIndex2 = (int)(lineIndex % _originalReels[reelIndex].Length);
                    int value2 = _originalReels[reelIndex][symbolIndex2];

                    if (value1 == value2)
                    {
                        if (_symbols.ContainsKey(value2))
                        {
                            _topCorrectionTapes[reelIndex][i] = _correctFunction(reelIndex);
                            _mappedTopCorrectionIndex[reelIndex][i] = lineIndex;
                            topCorrection = true;
                        }
                    }
                }
                // With maxTopOffset 2, rows 0–2 are always checked and later rows only while each
                // row still corrects something.
                if (i >= maxTopOffset && !topCorrection)
                    break;
            }

            // Bottom pass mirrors the top one at ids base - i, comparing with the entry at
            // lineIndex + 1, and sends the id straight to the placement system without recording
            // it.
            for (int i = 0; i < _lineCount; i++)
            {
                bool bottomCorrection = false;
                for (int reelIndex = firstSymbolReel; reelIndex <= lastSymbolReel; reelIndex++)
                {
                    uint lineIndex = _enumerationCache[reelIndex] - (uint)i;
                    if (_mappedBottomCorrectionIndex[reelIndex][i] == lineIndex)
                        continue;

                    int symbolIndex1 = (int)((lineIndex + 1) % _originalReels[reelIndex].Length);
                    int value1 = _originalReels[reelIndex][symbolIndex1];
                    int symbolIndex2 = (int)(lineIndex % _originalReels[reelIndex].Length);
                    int value2 = _originalReels[reelIndex][symbolIndex2];

                    if (value1 == value2)
                    {
                        if (_symbols.ContainsKey(value2))
                        {
                            int substitute = _correctFunction(reelIndex);
                            SymbolPlacementSystem.SetDrawableId(substitute, reelIndex, lineIndex);
                            bottomCorrection = true;
                        }
                    }
               }
                
                if (i >= maxBottomOffset && !bottomCorrection)
                    break;
            }
        }

        /// <summary>
        /// Maps every cell of the Width × Height area to the anchor (reelIndex, lineIndex): a 2×2
        /// at (1, 0) maps (1,0), (1,1), (2,0) and (2,1). Stack symbols are not mapped.
        /// </summary>
        private void MapCache(int reelIndex, int lineIndex, Symbol symbol)
        {
            if (symbol is Stack)
                return;

            for (int i = 0; i < symbol.Width; i++)
            {
                for (int j = 0; j < symbol.Height; j++)
                {
                    this.EntityCacheMappingSystem.Map(reelIndex, lineIndex, reelIndex + i, lineIndex + j);
                }
            }
        }

        /// <summary>
        /// Scans each group's reels top to bottom; at a cell holding a symbol index it tries that
        /// index's symbols largest first, and the first whose whole rectangle holds the index is
        /// filled with the substitute id, with the complex id in the last row of its first reel.
        /// Filled cells then hold the substitute id and match later only if that id is itself a
        /// key.
        /// </summary>
        private void MapFullSymbols(int[][] reelLines)
        {
            for (int symbolReelsIndex = 0; symbolReelsIndex < _symbolReelsCount; symbolReelsIndex++)
            {
                int firstSymbolReel = _firstSymbolReel[symbolReelsIndex];
                int lastSymbolReel = _lastSymbolReel[symbolReelsIndex];

                for (int reelIndex = firstSymbolReel; reelIndex <= lastSymbolReel; reelIndex++)
                {
                    for (int lineIndex = 0; lineIndex < reelLines[reelIndex].Length; lineIndex++)
                    {
                        Symbol[] symbols;
                        _symbols.TryGetValue(reelLines[reelIndex][lineIndex], out symbols);

                        if (symbols == null)
                            continue;

                        foreach (Symbol symbol in symbols)
                        {
                            if (Applicable(symbol, symbolReelsIndex, reelLines, reelIndex, lineIndex))
                            {
                                Fill(reelLines, reelIndex, lineIndex, symbol.Height, symbol.Width, symbol.SubstituteId);
                                reelLines[reelIndex][lineIndex + symbol.Height - 1] = symbol.ComplexIndex;
                                break;
                            }
                        }
                    }
                }
            }
        }

        private bool Applicable(Symbol symbol, int symbolReels, int[][] reelLines, int reelIndex, int lineIndex)
        {
            // The symbol must fit inside its group and the strip, which does not wrap here: width
            // 2 starting at the group's last reel, or height 3 starting two entries before the
            // strip's end, is rejected.
            int right = reelIndex + symbol.Width - 1;
            if (right > _lastSymbolReel[symbolReels])
                return false;

            int bottom = lineIndex + symbol.Height - 1;
            if (bottom >= reelLines[reelIndex].Length)
                return false;

            for (int ri = reelIndex; ri <= right; ri++)
            {
                for (int li = lineIndex; li <= bottom; li++)
                {
                    if (reelLines[ri][li] != symbol.Index)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes value into the width × height rectangle starting at (reelIndex, lineIndex); no
        /// bounds are checked, so callers keep it inside the arrays.
        /// </summary>
        private void Fill(int[][] reels, int reelIndex, int lineIndex, int height, int width, int value)
        {
            int bottom = lineIndex + height;
            int right = reelIndex + width;

            for (int ri = reelIndex; ri < right; ri++)
            {
                for (int li = lineIndex; li < bottom; li++)
                {
                    reels[ri][li] = value;
                }
            }

        }

        /// <summary>
        /// Copies each inner list into a new array.
        /// </summary>
        static int[][] ToArray(List<List<int>> reelLines)
        {
            int[][] res = new int[reelLines.Count][];
            for (int i = 0; i < reelLines.Count; i++)
            {
                res [i] = reelLines [i].ToArray();
            }
            return res;
        }

        /// <summary>
        /// Builds a jagged reelCount × lineCount array with every cell set to defaultValue.
        /// </summary>
        static T[][] CreateArray<T>(int reelCount, int lineCount, T defaultValue)
        {
            T[][] array = new T[reelCount][];
            for (int r = 0; r < reelCount; r++)
            {
                array[r] = new T[lineCount];
                for (int l = 0; l < lineCount; l++)
                {
                    array[r][l] = defaultValue;
                }
            }
            return array;
        }
    }
}
