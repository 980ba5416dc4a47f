/*
 * Builds the game's icon enumerator from the reel, line, gap and scatter parameters.
 */
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine;
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1047
{
    class WhichWitchNewIconEnumeratorComponent : ClassicIconEnumeratorComponent
    {
        protected override IIconEnumerator CreateIconEnumerator()
        {
            return new WhichWitchNewIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex,Params.ScatterIcons);
        }
    }
}
