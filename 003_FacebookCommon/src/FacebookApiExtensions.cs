/*
 * Fetches the permissions currently granted to the access token and throws
 * FacebookNoPermissionException naming the asserted permission when Contains does not find it in
 * the result.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Common.Exceptions;

namespace Facebook.Common
{
    public static class FacebookApiExtensions
    {
        public static async Task CheckRemotePermission(this IFacebookApi facebookApi, string accessToken, string permissionToAssert, CancellationToken token = default(CancellationToken))
        {
            var currentPermissions = await facebookApi.GetCurrentPermissions(accessToken, token);
            if (!currentPermissions.Contains(permissionToAssert))
                throw new FacebookNoPermissionException(permissionToAssert);
        }
    }
}
