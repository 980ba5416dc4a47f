/*
 * Supplies the Facebook error popup, whose result is Unit and so carries no value.
 */
using SF.Common.UI;
using Evtero;

namespace BRITEVEX.Shared.Login
{
    public interface ISocialNetworkLoginControllerUI
    {        
        Popup<Unit> CreateFacebookErrorPopup();
    }
}
