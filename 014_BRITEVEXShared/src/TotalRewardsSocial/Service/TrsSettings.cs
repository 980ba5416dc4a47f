/*
 * Reads trs:loyaltyUpdateTimeout once; TrsService multiplies it by 1000 and waits that many
 * milliseconds after a status change.
 */
using DynamicConfig;

namespace BRITEVEX.Shared.TotalRewardsSocial.Service
{
	public class TrsSettings
	{
		public int LoyaltyUpdateTimeout;

		public TrsSettings(IDynamicConfig dynamicConfig)
		{
			LoyaltyUpdateTimeout = dynamicConfig.Get<int>("trs:loyaltyUpdateTimeout");
		}
	}
}
