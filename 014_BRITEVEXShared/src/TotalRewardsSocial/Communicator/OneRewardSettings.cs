/*
 * Reads the OneReward URL and app key from dynamic config and the user and session ids from the
 * game session, once, at construction; TrsService passes all four to IOneReward.Initialize, so
 * later session changes are not seen here.
 */
using DynamicConfig;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.TotalRewardsSocial.Communicator
{
	public class OneRewardSettings
	{
		public readonly string OneRewardUrl;

		public readonly string AppKey;

		public readonly string UserId;

		public readonly string SessionId;

		public OneRewardSettings(IDynamicConfig dynamicConfig, GameSession gameSession)
		{
			OneRewardUrl = dynamicConfig.Get<string>("trs:oneRewardUrl");
			AppKey = dynamicConfig.Get<string>("trs:appKey");
			UserId = gameSession.Session.UserId;
			SessionId = gameSession.Session.SessionId;
		}
	}
}
