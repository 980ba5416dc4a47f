/*
 * Status data carried by IOneReward's ResponseDataUpdated; TrsService reads the boost fields and
 * original status id.
 */
namespace BRITEVEX.Shared.TotalRewardsSocial.API.Responses
{
	public class OneRewardResponse
	{
		public int StatusId { get; set; }
		public bool StatusBoostActive { get; set; }
		public int StatusBoostFactorSum { get; set; }
		public int OriginalStatusId { get; set; }
	}
}
