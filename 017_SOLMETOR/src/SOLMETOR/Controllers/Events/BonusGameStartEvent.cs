/*
 * Event that starts a bonus game. IsRestore is fixed at construction. PreloaderStrategy is
 * publicly settable and is left null by the constructor, so it must be assigned separately when it
 * is needed.
 */
using Core.Controllers.Infra.Events;
using BRITEVEX.Machines.Controllers.PreloaderResults;
using BRITEVEX.Machines.Controllers.PreloaderStrategy;

namespace SOLMETOR.Controllers.Events
{
    internal class BonusGameStartEvent : IEvent
    {
        public bool IsRestore { get; private set; }
        public IPreloaderStrategy<BonusPreloaderResultBase> PreloaderStrategy { get; set; }

        public BonusGameStartEvent(bool isRestore)
        {
            IsRestore = isRestore;
        }
    }
}
