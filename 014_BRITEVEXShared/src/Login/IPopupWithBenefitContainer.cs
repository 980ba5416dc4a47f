/*
 * Describes a popup that hands out its benefit container through GetContainer.
 */
using SF.Common.UI;
using BRITEVEX.Shared.Benefits;

namespace BRITEVEX.Shared.Login
{
    public interface IPopupWithBenefitContainer
    {
        IBenefitContainer GetContainer();     
    }
}
