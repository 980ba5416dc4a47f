/*
 * Supplies the icon shown at each position of a spinning reel while keeping multi-line long icons
 * whole. Positions are identified per reel by an enumeration index, and a lookup checks, in order,
 * the win icon of a stopped line, a per-reel override map, then the spun strip row at that index
 * modulo the strip length. GetNext scans a window of upcoming positions and, when a long icon
 * fits, writes numbered parts (icon*100 + part) into the map. SetMappedWinIndex records where each
 * line stops and, once a reel's lines are all recorded, extends long win icons past the visible
 * edges.
 */
using System.Collections.Generic;
using System.Linq;

namespace ReelsEngine
{
    public class LongIcon
    {
        public readonly int Icon;
        public readonly int Length;

        public LongIcon(int icon, int length)
        {
            Icon = icon;
            Length = length;
        }
    }

    public class LongIconEnumerator : IIconEnumerator
    {
        /// <summary>
        /// Spun strip rows, indexed [row][reel]; while this is null or empty every lookup returns
        /// 0.
        /// </summary>
        private List<List<int>> spinedReels;
        private readonly List<LongIcon> longIcons;
        /// <summary>
        /// Per reel, bits of the lines whose stop position was recorded since the last correction
        /// pass.
        /// </summary>
        private readonly int[] reelMask;
        /// <summary>
        /// All line bits set: 3 lines give 0b111 = 7.
        /// </summary>
        private readonly int fullReelMask;
        private const int NonDrawableIconId = -1;
        private readonly int _windowSize;
        /// <summary>
        /// Per reel, enumeration index to an override icon: a numbered long-icon part, a raw long
        /// icon still to be numbered by GetNext, or a substitute ordinary icon.
        /// </summary>
        private readonly Dictionary<uint, int>[] _map;

        /// <summary>
        /// Per reel and line, the icon that line shows when stopped.
        /// </summary>
        protected readonly int[][] _winTapes;
        /// <summary>
        /// Per reel and line, the enumeration index where that line stops; uint.MaxValue marks a
        /// line not yet recorded.
        /// </summary>
        protected readonly uint[][] _mappedWinIndex;
        protected readonly int reelCount;
        protected readonly int lineCount;

        public LongIconEnumerator(int reelCount, int lineCount, List<LongIcon> longIcons)
        {
            reelMask = new int[reelCount];
            fullReelMask = (1 << lineCount) - 1;
            this.reelCount = reelCount;
            this.lineCount = lineCount;
            this.longIcons = longIcons;

            _winTapes = new int[reelCount][];
            _mappedWinIndex = new uint[reelCount][];
            for (var reel = 0; reel < reelCount; ++reel)
            {
                _winTapes[reel] = new int[lineCount];
                _mappedWinIndex[reel] = new uint[lineCount];
                for (var line = 0; line < lineCount; ++line)
                {
                    _mappedWinIndex[reel][line] = uint.MaxValue;
                }
            }
            // The window is as long as the longest long icon; Max throws on an empty list, so at
            // least one long icon is required.
            _windowSize = longIcons.Select(longIcon => longIcon.Length).Max();
            _map = new Dictionary<uint, int>[reelCount];
            for (var reel = 0; reel < reelCount; ++reel)
            {
                _map[reel] = new Dictionary<uint, int>();
            }
        }

        public virtual void SetInitialReels(List<List<int>> initialReels)
        {
            for (var reel = 0; reel < reelCount; ++reel)
            {
                for (var line = 0; line < lineCount; ++line)
                {
                    int drawableId;
                    var enumerationIndex = (uint)(lineCount - line - 1);
                    if (!_map[reel].ContainsKey(enumerationIndex))
                    {
                        // The grid is read as [line][reel]; positions already in the map keep
                        // their value and their tape entry.
                        drawableId = initialReels[line][reel];
                        _winTapes[reel][line] = drawableId;
                        if (line != 0)
                        {

                            var longIcon = longIcons.FirstOrDefault((li) => li.Icon == drawableId);
                            if (longIcon != null && initialReels[line - 1][reel] != longIcon.Icon)
                            {
                                if (line + longIcon.Length > lineCount)
                                {
                                    for (int l = 0; l < longIcon.Length; ++l)
                                    {
                                        var cline = line + l;
                                        if (cline >= lineCount)
                                        {
                                            break;
                                        }

                                        enumerationIndex = (uint)(lineCount - cline - 1);
                                        drawableId = longIcon.Icon * 100 + l + 1;
                                        _map[reel][enumerationIndex] = drawableId;
                                        _winTapes[reel][cline] = drawableId;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void SetSpinedReels(List<List<int>> spinedReels)
        {
            this.spinedReels = spinedReels;
        }

        public int GetNext(int reelIndex, uint enumerationIndex)
        {
            // Long icons in the window are mapped before the lookup, so the value returned may be
            // a numbered part.
            var window = GetIconsInWindow(reelIndex, enumerationIndex);
            MapLongIcons(reelIndex, window);
            return GetNextInternal(reelIndex, enumerationIndex);
        }

        public int GetInitial(int reelIndex, uint enumerationId)
        {
            return GetNext(reelIndex, enumerationId);
        }

        public void SetWinTapes(int reel, IEnumerable<int> tapes)
        {
            _winTapes[reel] = tapes.ToArray();
        }

        public void SetWinIndex(int reel, int line, int winIndex)
        {
            _winTapes[reel][line] = winIndex;
        }

        public void SetMappedWinIndex(int reel, int line, uint enumerationId)
        {
            // The line is marked and its stop index kept; a numbered chain already mapped at that
            // index is then swapped for ordinary icons.
            reelMask[reel] |= 1 << line;
            _mappedWinIndex[reel][line] = enumerationId;
            if (_map[reel].ContainsKey(enumerationId))
            {
                int iconId = _map[reel][enumerationId];
                // Each replacement is the nearest non-long strip icon one window further on. The
                // walk goes down while the next lower index holds the next part number, e.g. 701
                // at 12 then 702 at 11.
                _map[reel][enumerationId] = GetNearestNotLongIcon(reel, enumerationId + (uint)_windowSize);
                while (_map[reel].ContainsKey(--enumerationId) && (_map[reel][enumerationId] == ++iconId))
                {
                    _map[reel][enumerationId] = GetNearestNotLongIcon(reel, enumerationId + (uint)_windowSize);
                }
            }
            // When every line of the reel has been recorded, the mask is reset and long win icons
            // are extended beyond the visible lines.
            if (reelMask[reel] == fullReelMask)
            {
                reelMask[reel] = 0;
                CorrectLongWinIcons(reel);
            }
        }

        private int TryGetWinIcon(int reelIndex, uint enumerationIndex, out int icon)
        {
            icon = NonDrawableIconId;
            // Gives the line whose stop index matches, or -1; the -1 from FindIndex doubles as
            // NonDrawableIconId in callers.
            int idx = System.Array.FindIndex(_mappedWinIndex[reelIndex], arg => arg == enumerationIndex);
            if (idx != NonDrawableIconId)
            {
                icon = _winTapes[reelIndex][idx];
            }
            return idx;
        }

        private int GetNextInternal(int reelIndex, uint enumerationIndex)
        {
            // The win icon of a stopped line wins, then the map override, then the strip icon; 0
            // comes back when no strip is set or the row is too short for this reel.
            if (spinedReels != null && spinedReels.Count > 0)
            {
                int icon;
                if (TryGetWinIcon(reelIndex, enumerationIndex, out icon) != NonDrawableIconId)
                {
                    return icon;
                }

                if (_map[reelIndex].TryGetValue(enumerationIndex, out icon))
                {
                    return icon;
                }

                // The index wraps the strip: with 5 rows, index 12 reads row 2.
                var spinedReelIndex = (int)(enumerationIndex % (uint)spinedReels.Count);
                if (reelIndex < spinedReels[spinedReelIndex].Count)
                {
                    return spinedReels[spinedReelIndex][reelIndex];
                }
            }

            return 0;
        }

        private List<KeyValuePair<uint, int>> GetIconsInWindow(int reelNum, uint curEnumerationIndex)
        {
            var icons = new List<KeyValuePair<uint, int>>();
            // Entries are inserted at the front, so window[0] has the highest index; starting at
            // 10 with size 3 the keys are 12, 11, 10.
            for (uint ind = curEnumerationIndex; ind < curEnumerationIndex + _windowSize; ind++)
            {
                icons.Insert(0, new KeyValuePair<uint, int>(ind, GetNextInternal(reelNum, ind)));
            }
            return icons;
        }

        private bool CheckLongIcon(List<KeyValuePair<uint, int>> window, LongIcon longIcon)
        {
            var result = true;
            // True only if the first Length entries, the highest indices, all hold the raw icon.
            for (int i = 0; i < longIcon.Length && result; ++i)
            {
                result = window[i].Value == longIcon.Icon;
            }

            return result;
        }

        private bool CheckAndCorrect(List<KeyValuePair<uint, int>> window, int reelIndex, LongIcon longIcon)
        {
            if (CheckLongIcon(window, longIcon))
            {
                return true;
            }

            // Otherwise, if the current position holds the icon, the Length entries from the back
            // are forced to it, failing when one of them is a win position; the window is changed
            // in place either way.
            var result = window.Last().Value == longIcon.Icon;
            for (int i = 0; i < longIcon.Length && result; ++i)
            {
                int icon;
                if (TryGetWinIcon(reelIndex, window[window.Count - 1 - i].Key, out icon) == NonDrawableIconId)
                {
                    var tmp = window[window.Count - 1 - i];
                    window[window.Count - 1 - i] = new KeyValuePair<uint, int>(tmp.Key, longIcon.Icon);
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        private void MapLongIcons(int reelIndex, List<KeyValuePair<uint, int>> window)
        {
            foreach (var li in longIcons)
            {
                var longIcon = li;

                if (CheckAndCorrect(window, reelIndex, longIcon))
                {
                    for (int i = 0; i < longIcon.Length; ++i)
                    {
                        // The first Length entries are numbered from the highest index down: a
                        // match from 10 for icon 7 of length 3 maps 12 to 701, 11 to 702 and 10 to
                        // 703, and any win tape at those positions gets the same number.
                        _map[reelIndex][window[i].Key] = window[i].Value * 100 + i + 1;
                        int winIndex;
                        int tapeIndex;
                        if ((tapeIndex = TryGetWinIcon(reelIndex, window[i].Key, out winIndex)) != NonDrawableIconId)
                        {
                            _winTapes[reelIndex][tapeIndex] = window[i].Value * 100 + i + 1;
                        }
                    }
                    // Only the first long icon in list order that fits is mapped for a window.
                    return;
                }
            }
        }

        private bool IsLongIcon(int icon)
        {
            for (int i = 0; i < longIcons.Count; ++i)
            {
                if (icon == longIcons[i].Icon)
                {
                    return true;
                }
            }
            return false;
        }

        private int GetNearestNotLongIcon(int reelIndex, uint enumerationIndex)
        {
            int index;
            do
            {
                // Walks forward through the strip, wrapping, until the reel's icon at that row is
                // not a long icon.
                index = (int)(enumerationIndex % (uint)spinedReels.Count);
                ++enumerationIndex;
            } while (IsLongIcon(spinedReels[index][reelIndex]));

            return spinedReels[index][reelIndex];
        }

        private void CorrectLongWinIcons(int reel)
        {
            for (int i = 0; i < longIcons.Count; ++i)
            {
                // Tail handles a long icon cut off at the top line, head one cut off at the bottom
                // line.
                CheckAndCorrectTailLongWinIcon(reel, longIcons[i]);
                CheckAndCorrectHeadLongWinIcon(reel, longIcons[i]);
            }
        }

        private void CheckAndCorrectHeadLongWinIcon(int reel, LongIcon longIcon)
        {
            int lenTmp = 0;
            // Counts how many lines, going up from the bottom, show the raw icon, capped at the
            // window size.
            for (int line = lineCount - 1; line >= 0 && lenTmp < _windowSize; ++lenTmp, --line)
            {
                if (_winTapes[reel][line] != longIcon.Icon)
                {
                    break;
                }
            }

            if (lenTmp > 0)
            {
                // The lowest stop index of the reel; the missing parts are written just below it.
                uint curLine = _mappedWinIndex[reel][lineCount - 1];
                int count = 0;
                for (uint line = 0; line < longIcon.Length - lenTmp; ++line)
                {
                    if (_map[reel].ContainsKey(curLine - line - 1))
                    {
                        for (int i = 0; i < longIcons.Count; ++i)
                        {
                            // If an overwritten position held part 1 of another long icon, count
                            // is how many of that icon's parts lie beyond the overwritten range.
                            // With length 3 and lenTmp 1, curLine-1 and curLine-2 are overwritten,
                            // and a 3-long icon starting at curLine-1 leaves 3-(2-0)=1 part at
                            // curLine-3.
                            if (_map[reel][curLine - line - 1] == longIcons[i].Icon * 100 + 1)
                            {
                                count = longIcons[i].Length - (longIcon.Length - lenTmp - (int) line);
                                break;
                            }
                        }
                    }
                    // A raw icon id is written, so a later GetNext window recognises it and
                    // numbers it.
                    _map[reel][curLine - line - 1] = longIcon.Icon;
                }
                if (count > 0)
                {
                    for (uint line = 0; line < count; ++line)
                    {
                        // The leftover parts of the overwritten long icon become ordinary strip
                        // icons.
                        _map[reel][curLine - (uint) (longIcon.Length - lenTmp) - line - 1] = GetNearestNotLongIcon(reel, curLine + line);
                    }
                }
            }
        }

        private void CheckAndCorrectTailLongWinIcon(int reel, LongIcon longIcon)
        {
            int lenTmp = 0;
            for (int line = 0; line < lineCount && lenTmp < _windowSize; ++lenTmp, ++line)
            {
                if (_winTapes[reel][line] != longIcon.Icon)
                {
                    break;
                }
            }

            if (lenTmp > 0)
            {
                uint curLine = _mappedWinIndex[reel][0];
                for (int line = 0; line < longIcon.Length - lenTmp; ++line)
                {
                    _map[reel][curLine + (uint) line + 1] = longIcon.Icon;
                }
            }
        }
    }
}
