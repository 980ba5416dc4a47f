/*
 * Wraps the classic icon enumerator so that any scatter value, and the value 11, comes out as 10.
 * Every other value passes through unchanged.
 */
using System;
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1047
{
    class WhichWitchNewIconEnumerator : ClassicIconEnumerator
    {
        private List<int> _scatterIcons;
        /// <summary>
        /// The scatter list is held by reference, so later edits to the list the caller passed in
        /// change which values are replaced.
        /// </summary>
        public WhichWitchNewIconEnumerator(int reelCount, int lineCount, int gapIndex, List<int> scatterIcons)
            : base(reelCount, lineCount, gapIndex)
        {
            _scatterIcons = scatterIcons;
        }

        public override int GetNext(int reelIndex, uint enumerationIndex)
        {
            var val = base.GetNext(reelIndex, enumerationIndex);
            if (_scatterIcons.Contains(val) || val == 11)
                return 10;
            return val;
        }
    }
}
