/*
 * Tells whether a game id is supported.
 */
namespace BRITEVEX.Shared.Common
{
    public interface IMachineTable
    {
        bool IsSupported(int gameId);
    }
}
