/*
 * Builds the gift flow's error and notice popups, and every one returns Popup<Unit>. Four take a
 * PopupTextDescriptor for their text, maintenance takes a plain string, and the last three take
 * nothing.
 */
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Assets.Model;
using BRITEVEX.Shared.Common;

namespace BRITEVEX.Shared.UI
{
    public interface IGiftsPopupControllerUIFactory
    {
        Popup<Unit> GenericErrorPopup(PopupTextDescriptor descriptor);
        Popup<Unit> CreateMaintanancePopup(string text);
        Popup<Unit> CreateCouponExpired(PopupTextDescriptor descriptor);
        Popup<Unit> CreateGiftCouldNotBeCollectedPopup(PopupTextDescriptor descriptor);
        Popup<Unit> CreateAllGiftsAreSend(PopupTextDescriptor descriptor);
        Popup<Unit> CreateErrorPopup();
        Popup<Unit> CreateAlreadyCollectedPopup();        
        Popup<Unit> CreateCollectLimitPopup();
        /// <summary>
        /// The social network session whose token the gift pictures are requested with.
        /// </summary>
        void SetAccessToken(SF.Common.SocialNetwork.SocialNetworkUserInfo session);
    }
}
