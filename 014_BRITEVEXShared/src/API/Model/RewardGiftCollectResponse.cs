namespace BRITEVEX.Shared.API.Model
{
	/// <summary>
	/// Has exactly the fields of LucyGiftCollectResponse, amount and balance, with nothing added.
	/// </summary>
	public class RewardGiftCollectResponse : LucyGiftCollectResponse
	{

	}
}
