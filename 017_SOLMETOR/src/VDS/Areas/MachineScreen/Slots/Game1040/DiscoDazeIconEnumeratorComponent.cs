/*
 * Creates the Disco Daze icon enumerator from the component parameters, passing the bonus icon
 * list so bonus icons get the bonus type encoded.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    class DiscoDazeIconEnumeratorComponent : ClassicIconEnumeratorComponent
    {
        protected override IIconEnumerator CreateIconEnumerator()
        {
            return new DiscoDazeIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex, Params.BonusIcons);
        }
    }
}
