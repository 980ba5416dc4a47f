/*
 * Answers the app-installed check by always reporting false, without awaiting anything.
 */
using System.Threading.Tasks;
namespace BRITEVEX.Shared.FbAppChecker
{
    public class FacebookAppCheckerStub : IFacebookAppChecker
    {
        public async Task<bool> IsAppInstalled()
        {
            return false;
        }
    }
}
