/*
 * Supplies the game's icon enumerator, built from the reel, line and gap-index parameters, in
 * place of the classic one.
 */
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	internal class SterlingRoseIconEnumeratorComponent : ClassicIconEnumeratorComponent
	{
        protected override IIconEnumerator CreateIconEnumerator()
        {
            return new SterlingRoseIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex);
        }
	}
}
