/*
 * A step with a ShouldRun check and an asynchronous Run.
 */
using System.Threading.Tasks;

namespace BRITEVEX.Shared.API.Infra
{
    public interface IRequestPreprocessor
    {
        bool ShouldRun();
        Task Run();
    }
}
