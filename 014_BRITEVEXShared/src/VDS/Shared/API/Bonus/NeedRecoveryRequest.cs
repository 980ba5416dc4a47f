/*
 * Authenticated request carrying a userId, which stays null until set.
 */
using BRITEVEX.Shared.API.Model;

namespace VDS.Shared.API.Bonus
{
	public class NeedRecoveryRequest : AuthenticatedRequestBase
	{
		public string userId;

		public NeedRecoveryRequest()
		{
		}
	}
}
