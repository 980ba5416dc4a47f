/*
 * Four results; Granted and Confirm equal Accept, and Rejected equals Denied.
 */
namespace BRITEVEX.Shared.Friends
{
	public enum AquireFrindPermissionResult
	{
		Cancel,
		Accept,
		Denied,
		NoInternet,
		Granted = Accept,
		Confirm = Accept,
		Rejected = Denied
	}
}
