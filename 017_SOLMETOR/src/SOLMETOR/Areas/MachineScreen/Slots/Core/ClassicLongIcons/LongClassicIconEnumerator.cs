namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using XLog;
    using ReelsEngine;
    using ReelsEngine.Systems;

    /// <summary>
    /// Класс предоставляет итератор доступа к иконкам, с поддержкой длинных иконок
    /// </summary>
    internal class LongClassicIconEnumerator : IIconEnumerator, ILongClassicIconsEnumerator, IEntityCacheSystemAware
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("LongClassicIconEnumerator");

        /// <summary>
        /// Множество вращающихся иконок на каждом барабане
        /// </summary>
        private List<List<int>> _spinedReels;
        /// <summary>
        /// Множество иконок, заменяющих выигрышную комбинацию на каждом из барабанов.
        /// </summary>
        private List<List<int>> _winTapes;

        /// <summary>
        /// Множество индексов, заменяемых иконок. Позиция индекса соответствует позиции выигрышной иконки 
        /// </summary>
        private readonly int[][] _mappedWinIndex;

        private readonly int _reelCount;
        private readonly int _lineCount;

        /// <summary>
        /// Игровое множество нижняя часть
        /// </summary>
        private List<List<int>> _bottomPart;
        /// <summary>
        /// Игровое множество верхняя часть
        /// </summary>
        private List<List<int>> _topPart;

        /// <summary>
        /// Индексы предыдущих коррекций
        /// </summary>
        private Correction[] _prevCorrectionStarts;
        /// <summary>
        /// End of the most recently closed correction: its enumeration id, its tape position and
        /// the icon removed there.
        /// </summary>
        private Correction[] _prevCorrectionEnds;
        /// <summary>
        /// Индексы текущих коррекций
        /// </summary>
        private Correction[] _currentCorrections;

        /// <summary>
        /// Смещение для данной комбинации в нижней части множества
        /// </summary>
        private int[] _bottomOffsets;
        
        /// <summary>
        /// Множественность многократной цепочки.
        /// </summary>
        private int _spinedReelsMult;
        /// <summary>
        /// Иконка пустого барабана.
        /// </summary>
        private int _gapIndex;
        /// <summary>
        /// Длинные иконки
        /// </summary>
        private Dictionary<int, ClassicLongIcon> _longIcons;
        /// <summary>
        /// Набор мелких иконок.
        /// </summary>
        private List<int> _smallIcons;
        /// <summary>
        /// Дистанция, на которую длинная иконка может не появляться в нижней части
        /// </summary>
        private int _longIconsInterval;

        /// <summary>
        /// Must be assigned before SetMappedWinIndex handles the caller's first line, because
        /// MapCache calls Map on it directly.
        /// </summary>
        public EntityCacheMappingSystem EntityCacheMappingSystem { get; set; }

        /// <summary>
        /// reelCount fixes the size of every per-reel array. A longIconsInterval of 0 turns both
        /// interval checks into no-ops, since their index and distance tests can never fall below
        /// zero.
        /// </summary>
        public LongClassicIconEnumerator(int reelCount, int lineCount, int gapIndex, IEnumerable<ClassicLongIcon> longIcons, IEnumerable<int> smallIcons, int longIconsInterval = 0, int spinedReelsMult = 3)
        {
            _gapIndex = gapIndex;
            _longIconsInterval = longIconsInterval;
            _prevCorrectionStarts = new Correction[reelCount];
            _prevCorrectionEnds = new Correction[reelCount];
            _currentCorrections = new Correction[reelCount];
            _bottomOffsets = new int[reelCount];
            _spinedReelsMult = spinedReelsMult;

            _smallIcons = smallIcons.ToList();
            _longIcons = new Dictionary<int, ClassicLongIcon>();

            foreach (var icon in longIcons)
            {
                // If two long icons share an Index, the later one replaces the earlier.
                _longIcons[icon.Index] = icon;
            }

            _reelCount = reelCount;
            _lineCount = lineCount;

            _winTapes = new List<List<int>>(_reelCount);
            _spinedReels = new List<List<int>>(_reelCount);
            _bottomPart = new List<List<int>>(_reelCount);
            _topPart = new List<List<int>>(_reelCount);

            _mappedWinIndex = new int[_reelCount][];

            for (int i = 0; i < _reelCount; ++i)
            {
                // A bottom offset of -1 means it has not yet been computed for the current win,
                // and a correction id of -1 means no correction is recorded.
                _bottomOffsets[i] = -1;
                _prevCorrectionStarts[i] = new Correction(-1, -1, -1);
                // The previous end anchors id 0 at tape position 0, so until the first correction,
                // id N reads tape position N modulo the tape length.
                _prevCorrectionEnds[i] = new Correction(0, 0, -1);
                _currentCorrections[i] = new Correction(-1, -1, -1);
                _bottomPart.Add(new List<int>());
                _topPart.Add(new List<int>());
                _winTapes.Add(new List<int>());
                _spinedReels.Add(new List<int>());

                _mappedWinIndex[i] = new int[_lineCount];

                for (int j = 0; j < _lineCount; ++j)
                    _mappedWinIndex[i][j] = 0;
            }
        }

        private void MapCache(int reelIndex, int lineIndex, ClassicLongIcon longIcon)
        {
            for (int ind = 1; ind < longIcon.Height && lineIndex + ind < _lineCount; ++ind)
            {
                EntityCacheMappingSystem.Map(reelIndex, lineIndex, reelIndex, lineIndex + ind);
            }
        }

        /// <summary>
        /// Инициализировать множество иконок для стартового состояния.
        /// </summary>
        /// <param name="initialReels">Начальное множество</param>
        public void SetInitialReels(List<List<int>> initialReels)
        {
            // Requires SetSpinedReels first, because InsertInitialReel reads
            // _spinedReels[reel][0]. initialReels needs at least _reelCount entries.
            for (int i = 0; i < _reelCount; ++i)
            {
                var initialReel = initialReels[i];
                SetWinTapes(i, initialReel);
                InsertInitialReel(i); //Только один раз можно вставлять данный барабан.
                NormilizeCycleBorder(i);
                // Rotating left by the bottom part length moves the bottom part to the end of the
                // cycle, so tape position 0, which id 0 maps to, holds the first win cell.
                ShiftSpinnedReel(i, _bottomPart[i].Count);
            }
        }

        /// <summary>
        /// Builds a rotated copy by walking the cycle once from offset. For [b0, b1, w0, w1, x] and
        /// offset 2 the result is [w0, w1, x, b0, b1]. The offset must be below the tape length.
        /// </summary>
        private void ShiftSpinnedReel(int reel, int offset)
        {
            if (offset == 0) return;

            List<int> newReel = new List<int>();

            int ind = offset;

            do
            {
                newReel.Add(_spinedReels[reel][ind]);
                ind = (ind + 1) % _spinedReels[reel].Count;
            } while (ind != offset);

            _spinedReels[reel] = newReel;
        }

        /// <summary>
        /// Вставить начальный отсчет для барабана.
        /// </summary>
        /// <param name="reel">Барабан</param>
        private void InsertInitialReel(int reel)
        {
            // Checks the seam between the initial block and the spinning strip with the same rule
            // as NormilizeCycleBorder: two gaps get a random small icon between them, and two
            // plain icons that are neither gaps nor long icons get a gap.
            int left = _topPart[reel].Count > 0 ? _topPart[reel][_topPart[reel].Count - 1] : _winTapes[reel][_winTapes[reel].Count - 1];
            int right = _spinedReels[reel][0];

            var leftLongIcon = FindLongIcon(left);
            var rightLongIcon = FindLongIcon(right);

            if (left == _gapIndex && right == _gapIndex)
                _spinedReels[reel].Insert(0, GetRandomSmallIcon());
            else if (left != _gapIndex && right != _gapIndex && leftLongIcon == null && rightLongIcon == null)
                _spinedReels[reel].Insert(0, _gapIndex);

            // Each block is inserted at the front in reverse order, so the tape reads bottom part,
            // win tape, top part, then any filler cell and the spinning strip.
            _spinedReels[reel].InsertRange(0, _topPart[reel]);
            _spinedReels[reel].InsertRange(0, _winTapes[reel]);
            _spinedReels[reel].InsertRange(0, _bottomPart[reel]);
        }

        /// <summary>
        /// Установить множество иконок для вращения.
        /// </summary>
        /// <param name="spinedReels">Множество иконок для вращения для каждого барабана независимо.</param>
        public void SetSpinedReels(List<List<int>> spinedReels)
        {
            // Works on the caller's lists in place. Long icons cut at either end of each strip are
            // completed before every run is rewritten as a head plus special gaps.
            NormilizeLongIcons(spinedReels);
            TransformSpinedReels(spinedReels);

            for (int i = 0; i < _reelCount; ++i) //Пополняем вращающие множества на каждом из барабанов.
                for (int j = 0; j < _spinedReelsMult; ++j)
                    _spinedReels[i].AddRange(spinedReels[i]);
        }

        /// <summary>
        /// Walks each strip backward and cyclically. The highest cell of a long icon run gets Index
        /// and the next Height-1 cells below get SpecialGap; a run longer than Height starts a new
        /// icon after Height cells. Each strip needs at least two cells.
        /// </summary>
        private void TransformSpinedReels(List<List<int>> spinedReels)
        {
            for (int i = 0; i < _reelCount; ++i)
            {
                // Starts at the second-to-last cell. If that cell belongs to a long icon, the
                // start moves below its run so the walk does not begin inside a run.
                int ind = spinedReels[i].Count - 2;

                var longIcon = FindLongIcon(spinedReels[i][ind]);

                if (longIcon != null)
                {
                    var li = FindLongIcon(spinedReels[i][ind]);
                    
                    while (li != null && li.Index == longIcon.Index)
                    {
                        ind--;
                        li = FindLongIcon(spinedReels[i][ind]);
                    }
                }

                int lastInd = ind;

                do
                {
                    longIcon = FindLongIcon(spinedReels[i][ind]);
                    var li = FindLongIcon(spinedReels[i][ind]);

                    int height = 0;

                    // FindLongIcon also resolves SpecialGap values, so cells that were already
                    // rewritten are still recognized as part of the run.
                    while (li != null && li.Index == longIcon.Index && height < li.Height)
                    {
                        spinedReels[i][ind] = height == 0 ? li.Index : li.SpecialGap;
                        height++;

                        ind = (ind - 1 + spinedReels[i].Count) % spinedReels[i].Count;
                        li = FindLongIcon(spinedReels[i][ind]);
                    }

                    // After a run, ind sits on the first cell past it. The +1 cancels the step
                    // below, so that cell is examined next instead of skipped.
                    if (height > 0)
                        ind = (ind + 1 + spinedReels[i].Count) % spinedReels[i].Count;

                    ind = (ind - 1 + spinedReels[i].Count) % spinedReels[i].Count;
                } while (ind != lastInd);
            }
        }

        /// <summary>
        /// Нормилизовать стык двух цепей на барабане
        /// </summary>
        /// <param name="reel">Барабан</param>
        private void NormilizeCycleBorder(int reel)
        {
            // The last and first cells meet when the tape wraps. Two gaps get a random small icon
            // appended between them, and two plain icons that are not long get a gap appended. Any
            // other pair is left as it is.
            int left = _spinedReels[reel][_spinedReels[reel].Count - 1];
            int right = _spinedReels[reel][0];

            var leftLongIcon = FindLongIcon(left);
            var rightLongIcon = FindLongIcon(right);

            if (left == _gapIndex && right == _gapIndex)
            {
                _spinedReels[reel].Add(GetRandomSmallIcon());
                return;
            }
            
            if (left != _gapIndex && right != _gapIndex && leftLongIcon == null && rightLongIcon == null)
            {
                _spinedReels[reel].Add(_gapIndex);
            }
        }

        /// <summary>
        /// Нормилизовать длинные иконки - разбить на отдельные составляющие, проставить специальные гэпы.
        /// </summary>
        /// <param name="spinedReels">Множество заданных дорожек.</param>
        private void NormilizeLongIcons(List<List<int>> spinedReels)
        {
            // Example with Height 3 and Gaps: a strip that begins [L, L, x] becomes [gap, L, L, L,
            // x]. The end of the strip is completed the same way, with the gap appended after the
            // run.
            for (int i = 0; i < _reelCount; ++i)
            {
                ClassicLongIcon lIcon = FindLongIcon(spinedReels[i][0]);
                ClassicLongIcon rIcon = FindLongIcon(spinedReels[i][spinedReels[i].Count - 1]);

                if (lIcon != null)
                {
                    int j = 0;

                    while (FindLongIcon(spinedReels[i][j]) != null && FindLongIcon(spinedReels[i][j]).Index == lIcon.Index)
                    {
                        ++j;
                    }

                    // Pads only up to Height, so a run that is already Height or longer is left
                    // alone. The gap below is still added whenever Gaps is set.
                    while (j < lIcon.Height)
                    {
                        spinedReels[i].Insert(0, lIcon.Index);
                        j++;
                    }

                    if (lIcon.Gaps)
                    {
                        spinedReels[i].Insert(0, _gapIndex);
                    }
                }

                if (rIcon != null)
                {
                    int j = 0;
                    var li = FindLongIcon(spinedReels[i][spinedReels[i].Count - j - 1]);
                    while (li != null && li.Index == rIcon.Index)
                    {
                        ++j;
                        li = FindLongIcon(spinedReels[i][spinedReels[i].Count - j - 1]);
                    }

                    while (j < rIcon.Height)
                    {
                        spinedReels[i].Add(rIcon.Index);
                        j++;
                    }

                    if (rIcon.Gaps)
                    {
                        spinedReels[i].Add(_gapIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Получить следующее значение на барабане с индексом reelIndex для комбинации с индексом enumerationIndex
        /// </summary>
        /// <param name="reelIndex">Индекс барабана</param>
        /// <param name="entityEnumerationIndex">Индекс комбинации на барабане</param>
        public int GetNext(int reelIndex, uint entityEnumerationIndex)
        {
            // The indexer is read for every id, including the ids that the window check below then
            // answers from the win tape.
            int res = this[reelIndex, (int)entityEnumerationIndex];

            // Example: with mapped indices 120 to 122 on a three-line reel, id 121 returns
            // _winTapes[reel][1]. Before any mapping every entry is 0, so id 0 is answered from
            // _winTapes[reel][0].
            if (entityEnumerationIndex >= _mappedWinIndex[reelIndex][0] && entityEnumerationIndex <= _mappedWinIndex[reelIndex][_lineCount - 1])
            {
                var index = (int)entityEnumerationIndex - _mappedWinIndex[reelIndex][0];
                res = _winTapes[reelIndex][index];
            }

            return res;
        }

        /// <summary>
        /// Initial ids follow the same mapping as spinning ones.
        /// </summary>
        public int GetInitial(int reelIndex, uint enumerationIndex)
        {
            return GetNext(reelIndex, enumerationIndex);
        }

        /// <summary>
        /// Установить выигрышную дорожку для барабана.
        /// </summary>
        /// <param name="reel">Барабан.</param>
        /// <param name="tapes">Множество иконок барабана.</param>
        public void SetWinTapes(int reel, IEnumerable<int> tapes)
        {
            // Stored reversed, so index 0 holds the caller's last line; later code converts lines
            // with _lineCount - line - 1. The parts are generated first so TransformWinTapes can
            // mark a run that continues from the win tape into a part as one icon.
            _winTapes[reel] = new List<int>(tapes.Reverse());

            GenerateTopAndBottomPart(reel);
            TransformWinTapes(reel);
        }

        /// <summary>
        /// Treats bottom part, win tape and top part as one sequence and rewrites it from its top
        /// end downward. The count of cells already given to the current long icon carries from one
        /// part into the next.
        /// </summary>
        private void TransformWinTapes(int reel)
        {
            int initialCount = 0;

            initialCount = TransformPart(reel, initialCount, _topPart[reel]);
            initialCount = TransformPart(reel, initialCount, _winTapes[reel]);
            initialCount = TransformPart(reel, initialCount, _bottomPart[reel]);
        }

        /// <summary>
        /// Walks the part backward. With Height 3, [x, L, L] becomes [x, S, L], where S is the
        /// special gap; the x ends the run and resets the count. A part [L, L] returns 2, so the
        /// next part's top cell becomes S.
        /// </summary>
        private int TransformPart(int reel, int initialCount, List<int> part)
        {
            for (int i = part.Count - 1; i >= 0; --i)
            {
                if (FindLongIcon(part[i]) != null)
                {
                    var li = FindLongIcon(part[i]);

                    while (li != null && initialCount < li.Height && i >= 0)
                    {
                        int iconIndex = initialCount == 0 ? li.Index : li.SpecialGap;
                        part[i] = iconIndex;

                        ++initialCount;
                        --i;

                        if (i >= 0)
                            li = FindLongIcon(part[i]);
                    }

                    // The count is kept only when the part ended in the middle of a run, so the
                    // next part continues that icon.
                    if ((li == null) || (li != null && initialCount == li.Height))
                        initialCount = 0;

                    // Undoes the loop's decrement, so the cell that ended the run is examined on
                    // the next pass.
                    ++i;
                }
            }

            return initialCount;
        }

        /// <summary>
        /// Builds the cells needed to complete long icons cut by the window. The top part completes
        /// a run at the end of the stored tape, which is the caller's first line, and the bottom
        /// part completes a run at its start.
        /// </summary>
        private void GenerateTopAndBottomPart(int reel)
        {
            _bottomPart[reel].Clear();
            _topPart[reel].Clear();

            int lastIndWinTape = _winTapes[reel].Count - 1;

            int ind = lastIndWinTape;

            ClassicLongIcon longIcon = FindLongIcon(_winTapes[reel][lastIndWinTape]);

            if (longIcon != null)
            {
                var li = FindLongIcon(_winTapes[reel][lastIndWinTape]);

                while (li != null && li.Index == longIcon.Index && lastIndWinTape > 0)
                {
                    --lastIndWinTape;
                    li = FindLongIcon(_winTapes[reel][lastIndWinTape]);
                }

                // When the loop stopped at index 0 on a long icon cell, the index becomes -1 so
                // the run length below counts the whole tape.
                if (lastIndWinTape == 0 && li != null)
                    --lastIndWinTape;

                ind = lastIndWinTape;
                
                // Adds Height minus (run length modulo Height) cells. With Height 3, a run of 2
                // adds one Index cell, while a run of 3 adds none because the loop needs i > 0.
                for (int i = (_winTapes[reel].Count - lastIndWinTape - 1) % longIcon.Height; i < longIcon.Height && i > 0; ++i)
                    _topPart[reel].Add(longIcon.Index);

                // A gap goes on top whenever the icon has Gaps, even if no cell was added.
                if (longIcon.Gaps)
                    _topPart[reel].Add(_gapIndex);
            }

            longIcon = FindLongIcon(_winTapes[reel][0]);

            if (longIcon != null)
            {
                int i = 0;
                var li = FindLongIcon(_winTapes[reel][i]);

                // Counting stops at ind, the cell below the top run found above, so cells of that
                // run are not counted again.
                while (li != null && li.Index == longIcon.Index && i <= ind)
                {
                    ++i;
                    li = FindLongIcon(_winTapes[reel][i]);
                }

                // Example with Height 3 and a run of 1 at the start: two Index cells go into the
                // bottom part, and with Gaps a gap is placed before them.
                i = i % longIcon.Height;

                for (; i < longIcon.Height && i > 0; ++i)
                    _bottomPart[reel].Add(longIcon.Index);

                if (longIcon.Gaps)
                    _bottomPart[reel].Insert(0, _gapIndex);
            }
        }

        /// <summary>
        /// line indexes the stored reversed tape directly, and the top and bottom parts are not
        /// regenerated.
        /// </summary>
        public void SetWinIndex(int reel, int line, int winIndex)
        {
            _winTapes[reel][line] = winIndex;
        }

        /// <summary>
        /// Установить индексы выигрышных иконок.
        /// </summary>
        /// <param name="reel">Барабан.</param>
        /// <param name="line">Линия.</param>
        /// <param name="enumerationId">Идентификатор на барабане.</param>
        public void SetMappedWinIndex(int reel, int line, uint enumerationId)
        {
            // Positions 0 to _lineCount-1 already hold the win tape placed by SetInitialReels, so
            // these ids are ignored.
            if (enumerationId < _lineCount)
                return;

            line = _lineCount - line - 1;

            // Needs the offset set by PrepareEnumerator for this win; otherwise the -1 marker
            // would be added to the id.
            int bottomEnumId = (int)enumerationId + _bottomOffsets[reel];

            // Bottom part cells go directly below the first stored line. With bottomEnumId 52 and
            // two bottom cells, they are written at ids 50 and 51.
            if (line == 0)
                for (int i = 0; i < _bottomPart[reel].Count; ++i)
                    this[reel, bottomEnumId - _bottomPart[reel].Count + i] = _bottomPart[reel][i];

            // Runs once per win, for the caller's first line. The area above is cleared of long
            // icons and its seam adjusted, then the top part is written above the win icon and the
            // long icon lines are mapped.
            if (line == (_lineCount - 1))
            {
                int topBorderEnumID = bottomEnumId + _topPart[reel].Count; //Нижняя граница верхней части

                CheckTopInterval(reel, topBorderEnumID);
                CorrectTopBorder(reel, topBorderEnumID);

                for (int i = 0; i < _topPart[reel].Count; ++i)
                    this[reel, bottomEnumId + i + 1] = _topPart[reel][i];

                MapedWin(reel);
            }

            this[reel, bottomEnumId] = _winTapes[reel][line];
            _mappedWinIndex[reel][line] = bottomEnumId;

            // PrepareEnumerator zeroes one entry per line. Once every line has been mapped, the
            // offset reset makes the next win compute a new offset.
            if (!_mappedWinIndex[reel].Any(indicate => indicate == 0))
                _bottomOffsets[reel] = -1;
        }

        /// <summary>
        /// Passes only head cells to MapCache (withSpecialGap false), so each long icon is mapped
        /// once. Top part cell i gets line -(i+1), and stored win cell i gets caller line
        /// _lineCount - i - 1.
        /// </summary>
        private void MapedWin(int reel)
        {
            for (int i = _topPart[reel].Count - 1; i >= 0; i--)
            {
                var longIcon = FindLongIcon(_topPart[reel][i], false);

                if (longIcon != null)
                    MapCache(reel, -(i + 1), longIcon);
            }

            for (int i = _winTapes[reel].Count - 1; i >= 0; i--)
            {
                var longIcon = FindLongIcon(_winTapes[reel][i], false);

                if (longIcon != null)
                    MapCache(reel, _lineCount - i - 1, longIcon);
            }
        }

        /// <summary>
        /// Подготовить смещения в нижней части и проверить вставку иконок.
        /// </summary>
        /// <param name="reel">Барабан</param>
        /// <param name="line">Линия</param>
        /// <param name="enumerationId">Идентификтаор в множестве</param>
        /// <returns>Возвращает положение, где начинается нижняя часть</returns>
        public int PrepareEnumerator(int reel, int line, int enumerationId)
        {
            line = _lineCount - line - 1;
            int offset = 0;

            // Computed once per win, on the first call after a reset, from the id of the first
            // stored line (enumerationId - line). Example: an interval shift of 2, a border shift
            // of 1 and a bottom part of 2 cells give an offset of 5.
            if (_bottomOffsets[reel] == -1)
            {
                offset += CheckBottomInterval(reel, enumerationId - line + offset);
                offset += CheckBottomBorderIcons(reel, enumerationId - line + offset);

                _bottomOffsets[reel] = offset + _bottomPart[reel].Count;
            }

            // Zero marks this line as prepared but not yet mapped.
            _mappedWinIndex[reel][line] = 0;

            return _bottomOffsets[reel];
        }

        /// <summary>
        /// Проверить, выполняется ли интервал, для появления длинных иконок в нижней части
        /// </summary>
        /// <param name="reel">Барабан</param>
        /// <param name="bottomEnumId">Идентификатор, где начинается нижняя часть</param>
        /// <returns>Возвращает количество вставляемых иконок</returns>
        private int CheckBottomInterval(int reel, int bottomEnumId)
        {
            // Keeps _longIconsInterval cells below the first long icon of the bottom part (or of
            // the win tape when there is no bottom part) clear of another long icon. The walk goes
            // down over plain cells, one long run and more plain cells. If the interval is not
            // reached, the window is pushed up by the missing count, and the cells in between are
            // overwritten with alternating gaps and small icons.
            int insCount = 0;

            int index = -1;

            index = _bottomPart[reel].Count > 0 ? _bottomPart[reel].FindIndex(iconIndex => FindLongIcon(iconIndex) != null) : 
                                                  _winTapes[reel].FindIndex(iconIndex => FindLongIcon(iconIndex) != null);

            if (index >= 0 && index < _longIconsInterval)
            {
                int j = index;
                index = bottomEnumId + index;

                while (FindLongIcon(this[reel, index - j - 1]) == null && j < _longIconsInterval)
                    j++;

                if (j < _longIconsInterval)
                {
                    while (FindLongIcon(this[reel, index - j - 1]) != null)
                        j++;

                    while (FindLongIcon(this[reel, index - j - 1]) == null && j < _longIconsInterval)
                        j++;

                    // Example with interval 4, the first long icon at win position 0 and
                    // bottomEnumId 100: cell 99 is long (j becomes 1 past it), 98 is plain (j 2),
                    // and 97 is long. Two cells are returned, index becomes 102, and cells 98 to
                    // 101 are rewritten.
                    if (j < _longIconsInterval)
                    {
                        int count = _longIconsInterval - j;
                        insCount += count;
                        j += count;
                        index += count;
                    }

                    // The first rewritten cell keeps its gap or non-gap type, and the cells after
                    // it alternate.
                    bool gap = this[reel, index - j] == _gapIndex;

                    while (j > 0)
                    {
                        this[reel, index - j] = gap ? _gapIndex : GetRandomSmallIcon();
                        gap = !gap;
                        j--;
                    }
                }
            }

            return insCount;
        }

        /// <summary>
        /// Проверить нижнюю границу, и скорректировать границы вывода множества в случае необходимости
        /// </summary>
        private int CheckBottomBorderIcons(int reel, int bottomEnumId)
        {
            // Moves the start past a long icon run that reaches up from below bottomEnumId,
            // stopping one cell short when the icon has no Gaps. Then it compares the cell below
            // with the first bottom cell (or win cell): two gaps move the start by one, and two
            // non-gaps move it by one and write a gap. Returns how far the start moved.
            int curInd = bottomEnumId;

            ClassicLongIcon longIcon = FindLongIcon(this[reel, curInd - 1]);

            if (longIcon != null)
            {
                var li = FindLongIcon(this[reel, curInd - 1]);
                while (li != null && li.Index == longIcon.Index)
                {
                    ++curInd;
                    li = FindLongIcon(this[reel, curInd - 1]);
                }

                if (!longIcon.Gaps)
                    --curInd;
            }

            int left = this[reel, curInd - 1];
            int right = _bottomPart[reel].Count > 0 ? _bottomPart[reel][0] : _winTapes[reel][0];

            // For two gaps, the cell added below the window is a small icon if it holds a long
            // icon piece, so the gaps never touch.
            if (left == _gapIndex && right == _gapIndex)
            {
                curInd++;

                if (FindLongIcon(this[reel, curInd - 1]) != null)
                {
                    this[reel, curInd - 1] = GetRandomSmallIcon();
                }
            }

            if (left != _gapIndex && right != _gapIndex)
            {
                curInd++;

                this[reel, curInd - 1] = _gapIndex;
            }

            // Two long icons also pass the non-gap test above, so the start moves two cells and
            // both added cells become gaps.
            if (FindLongIcon(left) != null && FindLongIcon(right) != null)
            {
                curInd++;

                this[reel, curInd - 1] = _gapIndex;
            }

            return curInd - bottomEnumId;
        }

        /// <summary>
        /// Проверить, выполняется ли интервал на появление длинных иконок в верхней части множества иконок.
        /// </summary>
        /// <param name="reel">Барабан.</param>
        /// <param name="topEnumId">Индекс, где начинается верхняя часть.</param>
        private void CheckTopInterval(int reel, int topEnumId)
        {
            // Mirrors CheckBottomInterval above the window. index is the position of the last long
            // icon over win tape plus top part, and j is its distance to the top end. With 3 win
            // cells, 2 top cells and the last long icon at top index 0: index 3 and j = 3+2-3-1 =
            // 1.
            int index = _topPart[reel].Count > 0 ? _topPart[reel].FindLastIndex(iconIndex => FindLongIcon(iconIndex) != null) + _winTapes[reel].Count : 
                                                   _winTapes[reel].FindLastIndex(iconIndex => FindLongIcon(iconIndex) != null);

            if (index == -1)
                return;

            int j = _winTapes[reel].Count + _topPart[reel].Count - index - 1;

            if (j < _longIconsInterval)
            {
                // Starting from that icon's id, j grows over plain cells and whole long runs until
                // it reaches _longIconsInterval. Cells index+1 to index+j are then rewritten so
                // each is the opposite gap type of the cell above it.
                index = topEnumId - j;

                do
                {
                    while (FindLongIcon(this[reel, index + j + 1]) == null && j < _longIconsInterval)
                        j++;

                    if (j >= _longIconsInterval)
                        break;

                    while (FindLongIcon(this[reel, index + j + 1]) != null)
                        j++;
                } while (true);

                bool gap = this[reel, index + j + 1] == _gapIndex;

                while (j > 0)
                {
                    gap = !gap;
                    this[reel, index + j] = gap ? _gapIndex : GetRandomSmallIcon();
                    j--;
                }
            }
        }

        /// <summary>
        /// Скорректировать верхний отсчет. Верхняя часть только в случае выигрышей.
        /// </summary>
        /// <param name="reel">Барабан.</param>
        /// <param name="topBorderEnumID">Позиция, где начинается верхняя часть.</param>
        private void CorrectTopBorder(int reel, int topBorderEnumID)
        {
            // Adjusts the seam above the top part. A long icon run starting right above the border
            // that is shorter than its Height is overwritten with alternating gaps and small
            // icons. For example, with Height 3 a run of two is rewritten while a run of three is
            // kept.
            int curInd = topBorderEnumID;

            ClassicLongIcon longIcon = FindLongIcon(this[reel, curInd + 1]);

            if (longIcon != null)
            {
                var li = FindLongIcon(this[reel, curInd + 1]);

                while (li != null && li.Index == longIcon.Index)
                {
                    ++curInd;
                    li = FindLongIcon(this[reel, curInd + 1]);
                }

                if (curInd - topBorderEnumID < longIcon.Height)
                {
                    bool gap = this[reel, curInd + 1] == _gapIndex;

                    while (curInd > topBorderEnumID)
                    {
                        gap = !gap;
                        this[reel, curInd] = gap ? _gapIndex : GetRandomSmallIcon();
                        --curInd;
                    }
                }
            }

            // left and right are read after that rewrite. The seam gets one cell when both are
            // gaps, or when both are non-gaps and either no long icon lay above or the top cell is
            // that icon's Index and it has Gaps.
            int left = this[reel, topBorderEnumID + 1];
            int right = _topPart[reel].Count > 0 ? _topPart[reel][_topPart[reel].Count - 1] : _winTapes[reel][_winTapes[reel].Count - 1];

            if (left == _gapIndex && right == _gapIndex)
            {
                // The tape position is taken before the insert so the new cell lands directly
                // above the border. The correction anchor is then read at topBorderEnumID, whose
                // position the insert does not move.
                int spinedReelIndex = GetSpinedReelIndex(reel, topBorderEnumID + 1);

                if (_currentCorrections[reel].EnumerationId == -1)
                {
                    _spinedReels[reel].Insert(spinedReelIndex, GetRandomSmallIcon());
                    CorrectionEnable(reel, topBorderEnumID, GetSpinedReelIndex(reel, topBorderEnumID));
                }
                else
                {
                    // An active correction is closed by removing the cell at the same seam. The
                    // removed value is kept so lookups of older ids can restore it temporarily.
                    int rv = _spinedReels[reel][spinedReelIndex];
                    _spinedReels[reel].RemoveAt(spinedReelIndex);
                    CorrectionDisable(reel, topBorderEnumID, GetSpinedReelIndex(reel, topBorderEnumID), rv);
                }
            }

            if (left != _gapIndex && right != _gapIndex)
            {
                if (longIcon != null && (right == longIcon.Index && longIcon.Gaps) || longIcon == null)
                {
                    int spinedReelIndex = GetSpinedReelIndex(reel, topBorderEnumID + 1);

                    if (_currentCorrections[reel].EnumerationId == -1)
                    {
                        _spinedReels[reel].Insert(spinedReelIndex, _gapIndex);
                        CorrectionEnable(reel, topBorderEnumID, GetSpinedReelIndex(reel, topBorderEnumID));
                    }
                    else
                    {
                        int rv = _spinedReels[reel][spinedReelIndex];
                        _spinedReels[reel].RemoveAt(spinedReelIndex);
                        CorrectionDisable(reel, topBorderEnumID, GetSpinedReelIndex(reel, topBorderEnumID), rv);
                    }
                }
            }
        }

        /// <summary>
        /// Включить коррекцию
        /// </summary>
        private void CorrectionEnable(int reel, int enumID, int index)
        {
            // Ids from enumID onward resolve relative to tape position index, which accounts for
            // the inserted cell.
            _currentCorrections[reel] = new Correction(enumID, index, -1);
        }

        /// <summary>
        /// Выключить коррекцию
        /// </summary>
        private void CorrectionDisable(int reel, int enumID, int index, int removedIcon)
        {
            // Keeps one level of history: the closed correction becomes the previous start, the
            // removal becomes the previous end, and anything older is dropped.
            _prevCorrectionStarts[reel] = _currentCorrections[reel];
            _prevCorrectionEnds[reel] = new Correction(enumID, index, removedIcon);

            _currentCorrections[reel] = new Correction(-1, -1, -1);
        }

        /// <summary>
        /// Установленные длинный иконки на данной иконке
        /// </summary>
        /// <param name="iconIndex">Индекс данной иконки</param>
        /// <param name="withSpecialGap">Признак проверки на спец. идентификатор гэпа</param>
        private ClassicLongIcon FindLongIcon(int iconIndex, bool withSpecialGap = true)
        {
            // Looks up the head Index first. When allowed, it falls back to a linear search for an
            // icon whose SpecialGap equals iconIndex, so every cell of a run maps to the same
            // icon. Returns null when neither lookup matches.
            ClassicLongIcon longIcon;

            _longIcons.TryGetValue(iconIndex, out longIcon);

            if (longIcon == null && withSpecialGap)
                longIcon = _longIcons.Values.FirstOrDefault(longIcon1 => longIcon1.SpecialGap == iconIndex);

            return longIcon;
        }

        /// <summary>
        /// Получить случайную иконку с маленькими иконками
        /// </summary>
        private int GetRandomSmallIcon()
        {
            // Picks uniformly from _smallIcons; an empty list makes the lookup throw.
            Random random = new Random();
            return _smallIcons[random.Next(_smallIcons.Count)];
        }

        /// <summary>
        /// Maps an id to a tape position by temporarily undoing the corrections made after it.
        /// Below the previous end, the active insertion and the previous removal are undone and
        /// positions count from the previous start. Below an active correction, only that insertion
        /// is undone and positions count from the previous end. Otherwise nothing is undone.
        /// </summary>
        private void RestoreOldReel(int reel, int enumerationId, out int restoredPosition, out List<Correction> usedCorrections)
        {
            usedCorrections = new List<Correction>();
            restoredPosition = -1;

            var spinedReel = _spinedReels[reel];

            Correction lastCorrection = _prevCorrectionStarts[reel];

            // Ids below the previous start predate the kept history and cannot be mapped.
            if (enumerationId < _prevCorrectionStarts[reel].EnumerationId)
                throw new Exception("Impossible to calculate index");

            if (enumerationId < _prevCorrectionEnds[reel].EnumerationId)
            {
                if (_currentCorrections[reel].EnumerationId != -1)
                {
                    var cr = _currentCorrections[reel];
                    // The inserted cell's value is saved so RestoreCurrentReel can put it back
                    // after the lookup.
                    cr.DeletedIcon = spinedReel[_currentCorrections[reel].PositionIndex];
                    usedCorrections.Add(cr);

                    spinedReel.RemoveAt(_currentCorrections[reel].PositionIndex);
                }

                var pr = _prevCorrectionEnds[reel];
                pr.DeletedIcon = -1;
                usedCorrections.Add(pr);
                // Re-inserts a cell at the position of the previous removal and records it with
                // DeletedIcon -1, so RestoreCurrentReel removes it again.
                spinedReel.Insert(_prevCorrectionEnds[reel].PositionIndex, _prevCorrectionEnds[reel].DeletedIcon);

                lastCorrection = _prevCorrectionStarts[reel];
            }
            else
            {
                if (_currentCorrections[reel].EnumerationId == -1 || (_currentCorrections[reel].EnumerationId != -1 && enumerationId < _currentCorrections[reel].EnumerationId))
                {
                    if (_currentCorrections[reel].EnumerationId != -1)
                    {
                        var cr = _currentCorrections[reel];
                        cr.DeletedIcon = spinedReel[_currentCorrections[reel].PositionIndex];
                        usedCorrections.Add(cr);

                        spinedReel.RemoveAt(_currentCorrections[reel].PositionIndex);
                    }

                    lastCorrection = _prevCorrectionEnds[reel];
                }
                else
                {
                    lastCorrection = _currentCorrections[reel];
                }
            }

            // Example: an anchor at id 100 and position 5 on a 30-cell tape gives id 103 position
            // 8 and id 126 position 1.
            restoredPosition = ((enumerationId - lastCorrection.EnumerationId) + lastCorrection.PositionIndex) % spinedReel.Count;
        }

        /// <summary>
        /// Undoes the recorded changes in reverse order to return the tape to its current form after a
        /// lookup; an entry with no deleted icon marks an insertion made by the rollback, which is
        /// removed again.
        /// </summary>
        private void RestoreCurrentReel(int reel, List<Correction> useCorrections)
        {
            var spinedReel = _spinedReels[reel];

            foreach (var correction in Enumerable.Reverse(useCorrections))
            {
                if (correction.DeletedIcon == -1)
                {
                    spinedReel.RemoveAt(correction.PositionIndex);
                }
                else
                {
                    spinedReel.Insert(correction.PositionIndex, correction.DeletedIcon);
                }
            }
        }

        /// <summary>
        /// Returns the position an id maps to and restores the tape before returning.
        /// </summary>
        private int GetSpinedReelIndex(int reel, int enumerationId)
        {
            int indexToRestore;
            List<Correction> corrections;
            RestoreOldReel(reel, enumerationId, out indexToRestore, out corrections);
            RestoreCurrentReel(reel, corrections);

            return indexToRestore;
        }

        /// <summary>
        /// Reads and writes go through the same rollback, so a value set for an old id lands in the
        /// cell that id resolves to, and the tape is then restored around it.
        /// </summary>
        public int this[int reelIndex, int enumeratorId]
        {
            get
            {
                int positionToRestore = -1;
                List<Correction> corrections;

                RestoreOldReel(reelIndex, enumeratorId, out positionToRestore, out corrections);

                var restoredValue = _spinedReels[reelIndex][positionToRestore];

                RestoreCurrentReel(reelIndex, corrections);

                return restoredValue;
            }
            set
            {
                int positionToRestore = -1;
                List<Correction> corrections;

                RestoreOldReel(reelIndex, enumeratorId, out positionToRestore, out corrections);

                _spinedReels[reelIndex][positionToRestore] = value;

                RestoreCurrentReel(reelIndex, corrections);
            }
        }

        /// <summary>
        /// Логировать множество
        /// </summary>
        /// <param name="reel">Барабан</param>
        private void LogEnumerator(int reel)
        {
            // Prints one tape as vertical columns, one per position: the position number, the
            // enumeration id of marked cells, the icon index and the marker text, with lines of
            // underscores between blocks.
            string s = "";
            List<string> spinedEnums = new List<string>() { "" };
            List<string> spinedReels = new List<string>() { "" };
            List<string> spinedInfos = new List<string>() { "" };
            List<string> spinedInternalInfos = new List<string>() { "" };

            for (int i = 0; i < _spinedReels[reel].Count; ++i)
            {
                AddStringToLog(spinedEnums, i.ToString(), '.');
                AddStringToLog(spinedReels, _spinedReels[reel][i].ToString(), '.');

                int eid;
                string info;

                GetInfoAndEnumId(reel, i, out eid, out info);

                AddStringToLog(spinedInfos, eid != -1 ? eid.ToString() : "", '.');
                AddStringToLog(spinedInternalInfos, info, '.');

                s += "__";
            }

            Log.Debug("Reel : " + reel);
            Log.Debug("Bottom Offset : " + _bottomOffsets[reel]);

            Log.Debug(s);
            foreach (var c in spinedEnums)
                Log.Debug(c);

            Log.Debug(s);
            foreach (var c in spinedInfos)
                Log.Debug(c);

            Log.Debug(s);
            foreach (var c in spinedReels)
                Log.Debug(c);

            foreach (var c in spinedInternalInfos)
                Log.Debug(c);

            Log.Debug(s);
        }

        /// <summary>
        /// Marks a tape position. '|' marks the first and last mapped win cells, '&gt;' the first
        /// bottom part cell, '&lt;' the last top part cell, '+' the previous correction start, '-'
        /// plus the removed icon the previous end, and '#' the active correction. Later matches
        /// replace the id, and the two previous-correction marks return before '#' is checked.
        /// </summary>
        private void GetInfoAndEnumId(int reel, int position, out int enumId, out string infoMessage)
        {
            int firstPos = GetSpinedReelIndex(reel, _mappedWinIndex[reel][0]);
            int lastPos = GetSpinedReelIndex(reel, _mappedWinIndex[reel][_lineCount - 1]);

            int bottomIterPos = _bottomPart[reel].Count > 0 ? firstPos - _bottomPart[reel].Count : -1;
            int topIterPos = _topPart[reel].Count > 0 ? lastPos + _topPart[reel].Count : -1;

            enumId = -1;
            infoMessage = "";

            if (position == firstPos)
            {
                enumId = _mappedWinIndex[reel][0];
                infoMessage += "|";
            }

            if (position == lastPos)
            {
                enumId = _mappedWinIndex[reel][_lineCount - 1];
                infoMessage += "|";
            }

            if (position == bottomIterPos)
            {
                enumId = _mappedWinIndex[reel][0] - _bottomPart[reel].Count;
                infoMessage += ">";
            }

            if (position == topIterPos)
            {
                enumId = _mappedWinIndex[reel][_lineCount - 1] + _topPart[reel].Count;
                infoMessage += "<";
            }

            if (_prevCorrectionStarts[reel].PositionIndex == position)
            {
                enumId = _prevCorrectionStarts[reel].EnumerationId;
                infoMessage += "+";
                return;
            }

            if (_prevCorrectionEnds[reel].PositionIndex == position && position > 0)
            {
                enumId = _prevCorrectionEnds[reel].EnumerationId;
                infoMessage += "-" + _prevCorrectionEnds[reel].DeletedIcon;
                return;
            }

            if (_currentCorrections[reel].PositionIndex == position)
            {
                enumId = _currentCorrections[reel].EnumerationId;
                infoMessage += "#";
            }
        }

        /// <summary>
        /// Appends message as a vertical column, one character per row, padded at the top with
        /// emptySymbol. When the message is taller than the rows, new rows are added on top.
        /// Example: [''] then '12' gives ['1 ', '2 '], then '7' gives ['1 . ', '2 7 '].
        /// </summary>
        private void AddStringToLog(List<string> logStrings, string message, char emptySymbol)
        {
            while (logStrings.Count < message.Length)
            {
                string s = "";

                // Each earlier column took two characters, so Length / 2 is the number of columns
                // to fill.
                for (int i = 0; i < logStrings[0].Length / 2; ++i)
                    s += emptySymbol.ToString() + " ";

                logStrings.Insert(0, s);
            }

            while (message.Length < logStrings.Count)
                message = emptySymbol.ToString() + message;

            for (int i = 0; i < message.Length; ++i)
                logStrings[i] += message[i] + " ";
        }
    }
}
