/*
 * Events that report a finished win. WinAmountEvent holds a mutable amount, and
 * BonusGameEndedEvent adds a readonly WinType on top of it. ScatterMinigameEndedEvent carries the
 * same two values but does not derive from WinAmountEvent, so handlers that match on
 * WinAmountEvent will not receive it.
 */
using Core.Controllers.Infra.Events;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Controllers.Events
{
    public class WinAmountEvent : IEvent
    {
        public double WinAmount;

        public WinAmountEvent(double winAmount)
        {
            WinAmount = winAmount;
        }
    }

    public class BonusGameEndedEvent : WinAmountEvent
    {
        public readonly WinType WinType;

        public BonusGameEndedEvent(double winAmount, WinType winType) : base(winAmount)
        {
            WinType = winType;
        }
    }

    public class ScatterMinigameEndedEvent : IEvent
    {
        public readonly double WinAmount;
        public readonly WinType WinType;

        public ScatterMinigameEndedEvent(double winAmount, WinType winType)
        {
            WinAmount = winAmount;
            WinType = winType;
        }
    }
}
