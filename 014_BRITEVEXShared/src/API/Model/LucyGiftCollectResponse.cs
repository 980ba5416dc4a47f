/*
 * Holds an amount and a balance as doubles, each zero until set.
 */
namespace BRITEVEX.Shared.API.Model
{
	public class LucyGiftCollectResponse
	{
		public double amount;
		public double balance;
	}
}
