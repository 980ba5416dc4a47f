/*
 * Supplies the popup for social network login errors: a GenericErrorPopup created and initialized
 * by the UI factory, with its text set to null through WithText.
 */
using SF.Common.UI;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.UI;
using Evtero;

namespace BRITEVEX.Shared.Login
{
    public class SocialNetworkLoginControllerUI : ISocialNetworkLoginControllerUI
    {
        private readonly UIFactory _uiFactory;

        public SocialNetworkLoginControllerUI(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        public Popup<Unit> CreateFacebookErrorPopup()
        {
            return _uiFactory.CreateAndInitialize<GenericErrorPopup>().WithText(null);
        }
   }
}
