/*
 * Internal contest availability: open, or closed for standalone play or level.
 */
namespace BRITEVEX.Machines.Tournamania.Controllers
{
    enum ContestAvailabilityMode
    {
        Available,
        ClosedForStandalone,
        ClosedForLevel
    }
}
