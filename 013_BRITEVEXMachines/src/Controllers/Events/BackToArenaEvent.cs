/*
 * Event carrying an ArenaDestination; Default is one shared instance built from
 * ArenaDestination.Default for callers needing no specific destination.
 */
namespace BRITEVEX.Machines.Controllers.Events
{
    using Core.Controllers.Infra.Events;

    public class BackToArenaEvent : IEvent
    {
        public static readonly BackToArenaEvent Default = new BackToArenaEvent(ArenaDestination.Default);

        public readonly ArenaDestination Destination;

        public BackToArenaEvent(ArenaDestination dst)
        {
            Destination = dst;
        }
    }
}
