/*
 * Two outcomes; Failure aliases Close, and Success and Ok alias Continue.
 */
namespace BRITEVEX.Machines.Controllers.Popups
{
	public enum BalanceCheckResult
	{
		Close,
		Continue,
		Failure = Close,
		Success = Continue,
		Ok = Continue
	}
}
