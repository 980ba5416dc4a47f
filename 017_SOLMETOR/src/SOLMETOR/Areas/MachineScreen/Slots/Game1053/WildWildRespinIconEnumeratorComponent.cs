/*
 * Provides a respin icon enumerator that knows the slot's long icons. After the base expands the
 * initial reels, it fills reel index 2 with one long icon picked at random, leaving that reel's
 * first and last positions unchanged.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using VDS.Areas.MachineScreen.Slots.Game1053;
using ReelsEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinIconEnumeratorComponent : ClassicIconEnumeratorComponent
    {
        protected override IIconEnumerator CreateIconEnumerator()
        {
            return new WildWildRespinIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex, Params.LongIcons);
        }

        protected override void ExpandInitialReels(List<List<int>> initialReels)
        {
            base.ExpandInitialReels(initialReels);

            var reel = initialReels[2];
            var rand = new Random();
            var iconIndex = Params.LongIcons[rand.Next(Params.LongIcons.Count)].Index;

            // For a reel of 5 entries, positions 1 to 3 get the icon. The reel list must have at
            // least three reels, or initialReels[2] throws.
            for (var i = 1; i < reel.Count - 1; i++)
            {
                reel[i] = iconIndex;
            }
        }
    }
}
