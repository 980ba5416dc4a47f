using BRITEVEX.Shared.API.Model;

namespace VDS.Common
{
    public class AmazonPushTextRequest : AuthenticatedRequestBase
    {
    }
}
