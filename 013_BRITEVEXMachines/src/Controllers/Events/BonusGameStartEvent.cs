/*
 * Event announcing a bonus game start, with IsRestore fixed at construction to say whether an
 * earlier bonus is being restored.
 */
using BRITEVEX.Machines.Controllers.PreloaderResults;
using BRITEVEX.Machines.Controllers.PreloaderStrategy;

namespace BRITEVEX.Machines.Controllers.Events
{
    using Core.Controllers.Infra.Events;

    internal class BonusGameStartEvent : IEvent
    {
        public bool IsRestore { get; private set; }
        /// <summary>
        /// Unlike IsRestore, this stays settable after construction and is null until a caller
        /// assigns a strategy.
        /// </summary>
        public IPreloaderStrategy<BonusPreloaderResultBase> PreloaderStrategy { get; set; }

        public BonusGameStartEvent(bool isRestore)
        {
            IsRestore = isRestore;
        }
    }
}
