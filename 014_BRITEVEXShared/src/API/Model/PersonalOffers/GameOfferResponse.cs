/*
 * Reply describing one game offer: rewards, timing, transaction counts and the triggers attached
 * to it.
 */
namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
	public class GameOfferResponse
	{
		public long offerId;
		public double totalRewards;
		public long timeToFinishInSeconds;
		public long creationTime;
		public int maxTransactionCount;
		public int currentTransactionCount;
		public int isForced;
		public Trigger[] userOfferTriggerTypes;
		public double srPoints;
	}
}
