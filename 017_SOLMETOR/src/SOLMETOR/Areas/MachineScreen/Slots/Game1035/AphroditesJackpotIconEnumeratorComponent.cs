/*
 * Creates the long-icon enumerator from the game parameters, with 5 and 3 as its last two
 * arguments.
 */
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1035
{
    class AphroditesJackpotIconEnumeratorComponent : LongClassicIconEnumeratorComponent
    {
        protected override IIconEnumerator CreateIconEnumerator()
        {
            return new LongClassicIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex, Params.LongIcons, Params.SmallIcons, 5, 3);
        }
    }
}
