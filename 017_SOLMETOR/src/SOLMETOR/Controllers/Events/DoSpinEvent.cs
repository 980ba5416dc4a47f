/*
 * Event that requests a spin. IsFreeSpin is set only by the constructor.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Controllers.Events
{
    internal class DoSpinEvent : IEvent
    {
        public bool IsFreeSpin { get; private set; }

        public DoSpinEvent(bool isFreeSpin)
        {
            IsFreeSpin = isFreeSpin;
        }
    }
}
