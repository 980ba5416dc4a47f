/*
 * PopupContract that also exposes its control as a benefit container; the control must implement
 * IBenefitContainer, otherwise the cast in the constructor throws InvalidCastException.
 */
using Communicator.Core;
using Evtero;
using SF.Common.UI;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Common;

namespace BRITEVEX.Shared.Login
{
    public class PopupWithBenefitContainer<TResult> : PopupContract<TResult>, IPopupWithBenefitContainer
    {
        private readonly IBenefitContainer _benefitContainer;

        public PopupWithBenefitContainer(UIControl control) : base(control)
        {
            _benefitContainer = (IBenefitContainer) control;
        }

        public IBenefitContainer GetContainer()
        {
            return _benefitContainer;
        }
    }
}
