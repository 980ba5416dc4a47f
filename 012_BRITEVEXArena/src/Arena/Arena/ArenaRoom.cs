/*
 * Names the arena room kinds; Default is 0, the enum's default value.
 */
namespace BRITEVEX.Arena.Arena.Arena
{
    public enum ArenaRoom
    {
        Default,
        Classic
    }
}
