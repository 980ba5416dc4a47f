/*
 * Checks asynchronously whether the Facebook app is installed.
 */
using System.Threading.Tasks;

namespace BRITEVEX.Shared.FbAppChecker
{
    public interface IFacebookAppChecker
    {
        Task<bool> IsAppInstalled();
    }
}
