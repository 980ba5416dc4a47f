/*
 * Builds the generic error popup through the shared UIFactory and applies the given title, body
 * and button text before returning it.
 */
using SF.Common.UI;
using BRITEVEX.Shared.Common.Views;

namespace BRITEVEX.Shared.Common
{
    public partial class ErrorsUIFactory : IErrorsUIFactory
    {
        private readonly UIFactory _uiFactory;

        public ErrorsUIFactory(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        public Popup<Evtero.Unit> CreateAndInitialize_GenericErrorPopup_WithText(PopupTextDescriptor textDescriptor)
        {
            return _uiFactory.CreateAndInitialize<GenericErrorPopup>().WithText(textDescriptor);
        }
    }
}
