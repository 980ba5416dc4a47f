/*
 * Holds the outcome of creating a transaction: either a TransactionId on success or an Error
 * reason on failure.
 */
namespace BRITEVEX.Shared.Payments.Service
{
	public class CreateTransactionResult
	{
		public string TransactionId;

		public string OfferId;

		public string GameId;

		public string Error;
	}
}
