/*
 * Provides the remapping icon enumerator, built from the slot's reel count, line count and gap
 * index parameters.
 */
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1052
{
    internal class SuperTripleJewelsDeluxeIconEnumeratorComponent : ClassicIconEnumeratorComponent
    {
        protected override IIconEnumerator CreateIconEnumerator()
        {
            return new SuperTripleJewelsDeluxeIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex);
        }
    }
}
