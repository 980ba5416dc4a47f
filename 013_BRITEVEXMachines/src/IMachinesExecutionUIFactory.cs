/*
 * Builds the popups shown around machine play: errors for lost connections and failed bonus or API
 * calls, bonus restoration, locked machines and multiple platforms. Most return a Popup of Unit;
 * ShowBonusRestore returns a GenericPopupResult and takes any number of text lines.
 */
namespace BRITEVEX.Machines
{
    public interface IMachinesExecutionUIFactory
    {
        SF.Common.UI.Popup<Evtero.Unit> ShowErrorOnConnectionLostInBonus();
        SF.Common.UI.Popup<Shared.Common.Views.GenericPopupResult> ShowBonusRestore(string btn, string title, params string[] lines);
        SF.Common.UI.Popup<Evtero.Unit> ShowErrorOnBonusAndApiException(Shared.Common.PopupTextDescriptor desc);
        SF.Common.UI.Popup<Evtero.Unit> ShowCommonErrorOnBonusAndApiException();
        SF.Common.UI.Popup<Evtero.Unit> CreateOopsPopup(Shared.Common.PopupTextDescriptor descriptor);
        SF.Common.UI.Popup<Evtero.Unit> CreateMachineLockedPopup();
        SF.Common.UI.Popup<Evtero.Unit> CreateAndInitialize_MultiplePlatformsPopup_PlayingAround();
    }
}
