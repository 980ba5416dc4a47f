/*
 * Kinds of remote resource: Baseline is 0, which is also the default, and Patch is 1.
 */
namespace BRITEVEX.Shared.Machines.Logic
{
    public enum RemoteResourceType
    {
        Baseline,
        Patch,
    }
}
