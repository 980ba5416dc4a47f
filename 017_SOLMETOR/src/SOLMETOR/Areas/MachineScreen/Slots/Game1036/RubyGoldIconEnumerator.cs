/*
 * Replaces template icon id 2 with the currently selected bonus icon whenever the classic
 * enumerator yields it. The jackpot component sets that icon from the bet tier.
 */
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{
    class RubyGoldIconEnumerator : ClassicIconEnumerator
    {
        public const int TemplateIconID = 2;
        public int CurrentBonusIcon { get; set; }
        
        public RubyGoldIconEnumerator(int reelCount, int lineCount, int gapIndex)
            : base(reelCount, lineCount, gapIndex)
        {
            CurrentBonusIcon = TemplateIconID;
        }

        public override int GetNext(int reelIndex, uint enumerationIndex)
        {
            var nextIcon = base.GetNext(reelIndex, enumerationIndex);
            // For example, with CurrentBonusIcon 4 a base result of 2 becomes 4. Every other id
            // passes through unchanged.
            if (nextIcon == TemplateIconID)
                nextIcon = CurrentBonusIcon;
            return nextIcon;
        }
    }
}
