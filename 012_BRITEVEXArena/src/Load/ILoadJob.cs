/*
 * Contract for a loadable job: load, optionally cancellable by a token, or discard.
 */
using System.Threading.Tasks;
using System.Threading;

namespace BRITEVEX.Arena.Load
{
    public interface ILoadJob
    {
        Task Load();

        Task Load(CancellationToken cancellation);

        void Discard();
    }
}
