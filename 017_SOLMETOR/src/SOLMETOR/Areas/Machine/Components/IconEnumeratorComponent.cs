/*
 * Creates the icon enumerator from the reel and line parameters and seeds it from the start-game
 * response with the spun reels first and the initial reels second. Subclasses can override each of
 * these three factories.
 */
using System.Collections.Generic;
using ReelsEngine;

namespace SOLMETOR.Areas.Machine.Components
{
    public class IconEnumeratorComponent : SlotComponentBase
    {
        protected override void OnInitialize()
        {
            GameEnvironment.IconEnumerator = CreateIconEnumerator();
            GameEnvironment.IconEnumerator.SetSpinedReels(GetSpinedReels());
            GameEnvironment.IconEnumerator.SetInitialReels(GetInitialReels());
        }

        protected virtual IIconEnumerator CreateIconEnumerator() => new DefaultIconEnumerator(Params.Reels, Params.Lines);

        protected virtual List<List<int>> GetInitialReels() => StartGameResponse.InitialReels;

        protected virtual List<List<int>> GetSpinedReels() => StartGameResponse.SpinedReels;
    }
}
