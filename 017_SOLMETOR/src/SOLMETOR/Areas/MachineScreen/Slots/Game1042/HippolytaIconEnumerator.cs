/*
 * Returns the base enumerator's icon index, plus 12 while IsFreespins is set, so a base index of 4
 * becomes 16 during free spins.
 */
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
    class HippolytaIconEnumerator : DefaultIconEnumerator
    {
        public bool IsFreespins { get; set; }

        public HippolytaIconEnumerator(int reelCount, int lineCount)
            : base(reelCount, lineCount)
        {
            IsFreespins = false;
        }

        public override int GetNext(int reelIndex, uint enumerationIndex)
        {
            var res = base.GetNext(reelIndex, enumerationIndex);

            if (IsFreespins)
                res += 12;

            return res;
        }
    }
}
