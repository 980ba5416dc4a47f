/*
 * Handler for AppException: CanHandle tells whether it applies, and Process handles the exception
 * asynchronously.
 */
using System.Threading.Tasks;
using Core;

namespace BRITEVEX.Shared.API.Infra
{
    public interface IExceptionProcessor
    {
        Task Process(AppException ex);
        bool CanHandle(AppException exception);
    }
}
