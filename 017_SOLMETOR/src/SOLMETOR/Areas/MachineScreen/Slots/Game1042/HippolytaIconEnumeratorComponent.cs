/*
 * Supplies the reel engine with a HippolytaIconEnumerator built from the reel and line counts in
 * Params.
 */
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
    class HippolytaIconEnumeratorComponent : IconEnumeratorComponent
    {
        protected override ReelsEngine.IIconEnumerator CreateIconEnumerator()
        {
            return new HippolytaIconEnumerator(Params.Reels, Params.Lines);
        }
    }
}
