/*
 * Enumerates reel icons like the classic enumerator, except on reel 2, where tall icons spanning
 * several rows are drawn. While spinning, reel 2 reads from a generated strip of gaps, special-gap
 * fillers and long icon indices. Its landed tapes are rewritten so row 1 holds the long icon and
 * the following rows its special gap. Once every recorded id on reel 2 is set, the rows a long
 * icon covers are mapped onto its top row through the entity cache mapping system.
 * PrepareEnumerator shifts ids so the strip lines up on a gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.Systems;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using SOLMETOR.Areas.Machine.Reels;

namespace VDS.Areas.MachineScreen.Slots.Game1053
{
    class WildWildRespinIconEnumerator : ClassicIconEnumerator, ILongClassicIconsEnumerator, IEntityCacheSystemAware
    {
        private const int LongIconsReel = 2;
        /// <summary>
        /// Number of long icons placed on each generated strip; each contributes one gap, Height-1
        /// special gaps and its own index.
        /// </summary>
        private const int LongIconsCount = 30;
        private List<int> _longSpinedReel;
        private Dictionary<int, int> _longIconsChances;

        /// <summary>
        /// Must be assigned before reel 2's ids are all recorded, since MapCache calls it.
        /// </summary>
        public EntityCacheMappingSystem EntityCacheMappingSystem { get; set; }
        private Dictionary<int, ClassicLongIcon> _longIcons;
        /// <summary>
        /// Set by PrepareEnumerator and added to each id recorded for reel 2.
        /// </summary>
        private int _mappedWinIndexOffset;
        private int _gapIndex;

        public WildWildRespinIconEnumerator(int reelCount, int lineCount, int gapIndex, IEnumerable<ClassicLongIcon> longIcons)
            : base(reelCount, lineCount, gapIndex)
        {
            _gapIndex = gapIndex;

            _longIcons = new Dictionary<int, ClassicLongIcon>();
            // Weights keyed by long icon index: icon 3 appears 44 times in the 62-entry draw pool,
            // icon 2 16 times, and icons 0 and 1 once each. Every key must be a long icon, because
            // GenerateLongSpinedReels dereferences the lookup result.
            _longIconsChances = new Dictionary<int, int>{{0,1}, {1,1}, {2,16}, {3,44}};
            foreach (var longIcon in longIcons)
            {
                // A later entry with the same Index overwrites an earlier one.
                _longIcons[longIcon.Index] = longIcon;
            }
        }

        public override void SetSpinedReels(List<List<int>> spinedReels)
        {
            base.SetSpinedReels(spinedReels);
            // A new random strip is generated for every spin result, after the base stores the
            // spun reels.
            GenerateLongSpinedReels();
        }

        public override void SetInitialReels(List<List<int>> initialReels)
        {
            // Bypasses the base and routes each initial reel through SetWinTapes, so reel 2's
            // starting tape also takes the long-icon layout.
            for (int reelNumber = 0; reelNumber < initialReels.Count; reelNumber++)
            {
                var currentRell = initialReels[reelNumber].ToArray();
                SetWinTapes(reelNumber, currentRell);
            }
        }

        public override int GetNext(int reelIndex, uint enumerationIndex)
        {
            var iconInd = base.GetNext(reelIndex, enumerationIndex);
            if (reelIndex == LongIconsReel)
            {
                // A recorded landing id shows that row's win tape value; any other id wraps into
                // the generated strip.
                var longIconInd = Array.FindIndex(_mappedWinIndex[reelIndex], indicate => indicate == enumerationIndex);
                if (longIconInd != -1)
                    iconInd = _winTapes[reelIndex][longIconInd];
                else
                {
                    longIconInd = (int) (enumerationIndex%_longSpinedReel.Count);
                    iconInd = _longSpinedReel[longIconInd];
                }
                
            }
            return iconInd;
        }
       
        public override void SetMappedWinIndex(int reel, int line, uint enumerationId)
        {
            if (reel == LongIconsReel)
            {
                // Stores the id shifted by PrepareEnumerator's offset, so GetNext's lookup matches
                // ids on the shifted strip.
                _mappedWinIndex[reel][line] = enumerationId + (uint)_mappedWinIndexOffset;
                // Mapping runs only once every row of reel 2 holds a non-zero id and the id
                // exceeds the line count; PrepareEnumerator resets rows to 0.
                if (!_mappedWinIndex[reel].Any(indicate => indicate == 0) && enumerationId > _lineCount)
                {
                    MapedWin(reel);
                }
            }
            else
            {
                base.SetMappedWinIndex(reel, line, enumerationId);
            }
        }

        public override void SetWinTapes(int reel, IEnumerable<int> tapes)
        {
            base.SetWinTapes(reel, tapes);
            if (reel == LongIconsReel)
            {
                // Row 1 decides the long icon, and a special gap there resolves to its owner. Rows
                // 1 to Length-2 are then overwritten, for example [a,3,x,y,b] becomes [a,3,g,g,b],
                // where g is icon 3's special gap.
                var actualLongIcon = FindLongIcon(_winTapes[reel][1]);
                for (int i = 1; i < _winTapes[reel].Length - 1; i++)
                {
                    _winTapes[reel][i] = i == 1 ? actualLongIcon.Index : actualLongIcon.SpecialGap;
                }
            }
        }


        private void MapedWin(int reel)
        {
            // Scans rows bottom-up, mapping each row that holds a real long icon index (special
            // gaps excluded).
            for (int i = _winTapes[reel].Length - 1; i >= 0 ; i--)
            {
                var longIcon = FindLongIcon(_winTapes[reel][i], false);
                if (longIcon != null)
                    MapCache(reel, i, longIcon);
            }
        }

        private void MapCache(int reelIndex, int lineIndex, ClassicLongIcon longIcon)
        {
            // Maps up to Height-1 following rows onto the icon's row, stopping at the line count;
            // for example, Height 3 at row 1 maps rows 2 and 3.
            for (int i = 1; i < longIcon.Height && (lineIndex + i) < _lineCount; i++)
            {
                EntityCacheMappingSystem.Map(reelIndex, lineIndex, reelIndex, lineIndex + i);
            }
        }

        public int PrepareEnumerator(int reel, int line, int enumerationId)
        {
            // Clears this row so the mapping check in SetMappedWinIndex waits for it again.
            _mappedWinIndex[reel][line] = 0;
            if (reel == LongIconsReel)
            {
                _mappedWinIndexOffset = 0;
                int i = enumerationId;
                // Advances until the strip value at i + line is a gap. For example, if ids 10 and
                // 11 hit special gaps and 12 hits a gap, the offset is 2. Other reels return 0.
                while (GetLongSpinedReelIcon(i + line) != _gapIndex)
                {
                    i++;
                }
                _mappedWinIndexOffset = i - enumerationId;
            }
            return reel == LongIconsReel ? _mappedWinIndexOffset : 0;
        }

        private ClassicLongIcon FindLongIcon(int iconIndex, bool withSpecialGap = true)
        {
            ClassicLongIcon longIcon;
            _longIcons.TryGetValue(iconIndex, out longIcon);
            // Without a direct match, withSpecialGap falls back to the icon whose SpecialGap
            // equals the value; otherwise the result is null.
            if (longIcon == null && withSpecialGap)
                longIcon = _longIcons.Values.FirstOrDefault(_ => _.SpecialGap == iconIndex);

            return longIcon;
        }

        private int GetLongSpinedReelIcon(int enumId)
        {
            // The modulo wraps any non-negative id into the strip.
            return _longSpinedReel[enumId % _longSpinedReel.Count];
        }

        private void GenerateLongSpinedReels()
        {
            List<int> tempList = new List<int>();

            // Expands the weights into a pool where each key repeats as many times as its weight.
            foreach (var rule in _longIconsChances)
            {
                for (int t = 0; t < rule.Value; t++)
                    tempList.Add(rule.Key);
            }

            _longSpinedReel = new List<int>();
            var random = new Random();
            for (var i = 0; i < LongIconsCount; i++)
            {
                var randomIconIndex = tempList[random.Next(tempList.Count - 1)];
                var current = FindLongIcon(randomIconIndex);
                // Each segment is a gap, then Height-1 special gaps, then the icon; for example,
                // icon 3 with Height 3 adds gap, sg, sg, 3.
                _longSpinedReel.Add(_gapIndex);
                for (int gap = 0; gap < current.Height - 1; gap++)
                    _longSpinedReel.Add(current.SpecialGap);
                
                _longSpinedReel.Add(randomIconIndex);
            }
        }
    }
}
