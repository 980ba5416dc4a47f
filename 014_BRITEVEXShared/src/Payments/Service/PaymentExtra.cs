/*
 * Holds the per-payment data carried alongside a purchase: transaction, offer, game and user ids,
 * the status, and the retry and not-found timestamps. It produces the key/value set used for
 * validation and a log-friendly string.
 */
using BRITEVEX.Shared.Payments.Model;
using System.Collections.Generic;
using System.Text;

namespace BRITEVEX.Shared.Payments.Service
{
	public class PaymentExtra
	{
		public PaymentType PaymentType;

		public string TransactionId;

		public string TransactionStatus;

		public string OfferId;

		public string GameId;

		public string UserId;

		public long TransactionNotFoundTimestamp;

		public long TransactionNeedRetryTimestamp;

		public TransactionStatusResponse TransactionStatusResponse;

		public IDictionary<string, string> GetValidationValues()
		{
			var result = new Dictionary<string, string>();

			// The only key ever added is "transactionTicket"; a null or empty TransactionId yields
			// an empty dictionary.
			if (!string.IsNullOrEmpty(TransactionId))
			{
				result["transactionTicket"] = TransactionId;
			}

			return result;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();

			sb.AppendFormat("PaymentType: {0}, TransactionId: {1}, UserId: {2}", this.PaymentType, TransactionId, UserId);

			// The status is appended only when it is non-empty, and it is wrapped in quotes.
			if (!string.IsNullOrEmpty(this.TransactionStatus))
			{
				sb.AppendFormat(", TransactionStatus: \"{0}\"", this.TransactionStatus);
			}

			return sb.ToString();
		}
	}
}
