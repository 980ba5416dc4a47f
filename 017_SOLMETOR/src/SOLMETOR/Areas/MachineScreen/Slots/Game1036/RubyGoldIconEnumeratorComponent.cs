/*
 * Makes the classic icon enumerator component create a RubyGoldIconEnumerator. The jackpot
 * component later casts that enumerator to set its bonus icon.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{
    class RubyGoldIconEnumeratorComponent : ClassicIconEnumeratorComponent
    {
        protected override IIconEnumerator CreateIconEnumerator()
        {
            return new RubyGoldIconEnumerator(
                Params.Reels,
                Params.Lines,
                Params.GapIndex
            );
        }
    }
}
