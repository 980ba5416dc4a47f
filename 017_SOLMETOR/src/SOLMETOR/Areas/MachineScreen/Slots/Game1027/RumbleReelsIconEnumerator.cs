/*
 * Extends the classic icon enumerator for rumble reels. After the base shift of spun reels, it
 * rewrites the two symbol placements just behind the current enumeration position so that the
 * rumble image, id 0, stays in place. SymbolPlacementSystem is assigned through the
 * ISymbolPlacementSystemAware property and must be set before a shift reaches that branch.
 */
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine.Systems;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    public partial class RumbleReelsIconEnumerator : ClassicIconEnumerator, ISymbolPlacementSystemAware
    {
        private const int RumbleReelImageId = 0;

        public SymbolPlacementSystem SymbolPlacementSystem {get;set;}
        public RumbleReelsIconEnumerator(int reelCount, int lineCount, int gapIndex) : base(reelCount, lineCount, gapIndex)
        {
        }

        protected override bool ShiftSpinedReels(int reel, int line, uint enumerationId)
        {
            var result = base.ShiftSpinedReels(reel, line, enumerationId);

            // The rewrite happens only when the base shifted and the enumeration position is
            // beyond the visible lines.
            if (result && enumerationId > _lineCount - 1)
            {


                // this is hack to prevent rumble icons disappearing due the reel shift algorithm
                var spnIndex = (int)((enumerationId - 1) % _spinedReels[reel].Length);
                var spId = _spinedReels[reel][spnIndex];
                // A spun symbol that is not the rumble image goes at id-1, with the rumble image
                // behind it at id-2. Otherwise the rumble image takes id-1, and a generated symbol
                // fills id-2.
                if (spId != RumbleReelImageId)
                {
                    SymbolPlacementSystem.SetDrawableId(spId, reel, enumerationId - 1);
                    SymbolPlacementSystem.SetDrawableId(RumbleReelImageId, reel, enumerationId - 2);
                }
                else
                {
                    //replace it with anything!
                    SymbolPlacementSystem.SetDrawableId(RumbleReelImageId, reel, enumerationId - 1);
                    var cs_spId = SOLMETOR.Areas.Machine.MachineExt.GenerateItem(false, 7, new System.Collections.Generic.List<int>(), new[] { 0 }, -1);
                    SymbolPlacementSystem.SetDrawableId(cs_spId, reel, enumerationId - 2);
                }


            }
            return result;
        }
    }
}
