/*
 * Gives the classic enumerator component a rumble-reel icon enumerator built from the configured
 * reel count, line count and gap index.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    public class RumbleReelsIconEnumeratorComponent : ClassicIconEnumeratorComponent
    {

        protected override IIconEnumerator CreateIconEnumerator()
        {

            return new SOLMETOR.Areas.MachineScreen.Slots.Game1027.RumbleReelsIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex);
        }
    }
}
