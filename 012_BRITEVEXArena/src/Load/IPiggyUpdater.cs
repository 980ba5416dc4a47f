/*
 * Runs one piggy update asynchronously; the Task returned by Execute yields a bool.
 */
using System.Threading.Tasks;

namespace BRITEVEX.Arena.Load
{
    public interface IPiggyUpdater
    {
        Task<bool> Execute();
    }
}
