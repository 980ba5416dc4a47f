using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.MachineScreen.Events {
    /// <summary>
    /// Sent per request for opening the Rate Us popup.
    /// </summary>
    public class ShowRateUsPopupEvent : IEvent { }
}
