/*
 * Classic icon enumerator that remaps one icon index: whenever the base yields 13 it returns 2
 * instead, so this enumerator never yields 13. All other values pass through unchanged.
 */
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1052
{
    internal class SuperTripleJewelsDeluxeIconEnumerator: ClassicIconEnumerator
    {
        public SuperTripleJewelsDeluxeIconEnumerator(int reelCount, int lineCount, int gapIndex) : base(
            reelCount, lineCount, gapIndex)
        {
        }

        public override int GetNext(int reelIndex, uint enumerationIndex)
        {
            var next = base.GetNext(reelIndex, enumerationIndex);
            if (next == 13)
            {
                next = 2;
            }
            return next;
        }
    }
}
