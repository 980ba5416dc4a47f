using BRITEVEX.Shared.API.Bonus;

namespace SOLMETOR.Areas.Bonus
{
    /// <summary>
    /// The spin answer, or no value with ErrorShown telling whether an error popup was already shown.
    /// </summary>
    public class MegaBonusResult
    {
        public SpinMegaBonusResponse Value { get; set; }
        public bool ErrorShown { get; set; }
    }
}
