/*
 * Purchase reply holding only the transaction id as a long.
 */
namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
	public class PurchaseOfferResponse
	{
        public long tran_id;
	}
}
