/*
 * Feeds the icon enumerator the start-game response's spun reels, converted by ToReelLine.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine.BaseGame;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsIconEnumeratorComponent : ClassicIconEnumeratorComponent
    {
        protected override List<List<int>> GetSpinedReels()
        {
            return StartGameResponse.SpinedReels.ToReelLine();
        }
    }
}
