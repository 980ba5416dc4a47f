namespace BRITEVEX.Machines
{
    public interface IMachinesExecutionUIFactory
    {
        /// <summary>
        /// Each call returns a popup whose result type tells what the caller can await.
        /// </summary>
        SYDENOR.Common.UI.Popup<Evtero.Unit> ShowErrorOnConnectionLostInBonus();
        /// <summary>
        /// The lines are passed as params, so any number of text lines, including none, may follow
        /// the title.
        /// </summary>
        SYDENOR.Common.UI.Popup<Shared.Common.Views.GenericPopupResult> ShowBonusRestore(string btn, string title, params string[] lines);
        SYDENOR.Common.UI.Popup<Evtero.Unit> ShowErrorOnBonusAndApiException(Shared.Common.PopupTextDescriptor desc);
        SYDENOR.Common.UI.Popup<Evtero.Unit> ShowCommonErrorOnBonusAndApiException();
        SYDENOR.Common.UI.Popup<Evtero.Unit> CreateOopsPopup(Shared.Common.PopupTextDescriptor descriptor);
        SYDENOR.Common.UI.Popup<Evtero.Unit> CreateMachineLockedPopup();
        SYDENOR.Common.UI.Popup<Evtero.Unit> CreateAndInitialize_MultiplePlatformsPopup_PlayingAround();
    }
}
