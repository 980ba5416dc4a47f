/*
 * Event that carries an ArenaDestination. Default is one shared instance built from
 * ArenaDestination.Default, which callers can reuse when they need no specific destination.
 */
using Core.Controllers.Infra.Events;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Controllers.Events;

namespace SOLMETOR.Controllers.Events
{
    public class BackToArenaEvent : IEvent
    {
        public readonly ArenaDestination Destination;

        public BackToArenaEvent(ArenaDestination dst)
        {
            Destination = dst;
        }

        public static readonly BackToArenaEvent Default = new BackToArenaEvent(ArenaDestination.Default);
    }
}
