/*
 * Indexes the active promotions by id and answers whether a promotion, or one of its indicators,
 * is enabled for the current game session. If the session lacks the NewMultiplierXp feature,
 * MultiplyXp and HigherMaxBet are judged from the multiplier in the MultiplyXp entry.
 */
using System.Collections.Generic;
using System.Linq;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;

namespace BRITEVEX.Shared.Common.Model
{
	public class PromotionsRepository
	{
		private readonly GameSession _gameSession;
		public Dictionary<GamePromotion, PromotionInfo> _promotions;

		/// <summary>
		/// Inactive entries are dropped; two active entries with the same id make ToDictionary
		/// throw.
		/// </summary>
		public PromotionsRepository(IReadOnlyCollection<PromotionInfo> promotions, GameSession gameSession)
		{
			_gameSession = gameSession;
			_promotions = promotions
				.Where(p => p.active)
				.ToDictionary( kv => kv.id, kv => kv );
		}

		/// <summary>
		/// Throws KeyNotFoundException for a promotion that is absent or was inactive.
		/// </summary>
		public PromotionInfo Get(GamePromotion promotion)
		{
			return _promotions[promotion];
		}

		public T GetData<T>(GamePromotion promotion) where T : PromotionDataBase
		{
			return (T) Get(promotion)?.data;
		}

		/// <summary>
		/// Returns the first requested promotion present in the dictionary, in argument order, or
		/// null if none is. It checks presence only, not IsEnabled.
		/// </summary>
		public PromotionInfo GetFirstEnabled(params GamePromotion[] requestedPromos)
		{
			PromotionInfo promotion = null;

			foreach (GamePromotion p in requestedPromos)
			{
				if (_promotions.TryGetValue(p, out promotion))
					break;
			}

			return promotion;
		}

		/// <summary>
		/// True only if every listed promotion is enabled; an empty list gives true.
		/// </summary>
		public bool IsEnabled(params GamePromotion[] promotions)
		{
			return promotions.All(IsEnabled);
		}

		public bool IsEnabled(GamePromotion promotion)
		{
			if (!_gameSession.IsFeatureEnabled(GameFeature.NewMultiplierXp) && (promotion == GamePromotion.HigherMaxBet || promotion == GamePromotion.MultiplyXp))
			{
				return _promotions.ContainsKey(GamePromotion.MultiplyXp) && CheckLegacyMultiplyXp(promotion);
			}

			// Counts as enabled only when the entry exists and has non-empty promotionIndicators.
			return _promotions.ContainsKey(promotion) && !string.IsNullOrEmpty(_promotions[promotion]?.data?.promotionIndicators);
		}

		public bool IsEnabled(GamePromotion promotion, string indicator)
		{
			if (!IsEnabled(promotion))
				return false;

			// Legacy HigherMaxBet can be enabled through the MultiplyXp data alone.
			PromotionInfo info;
			if (!_promotions.TryGetValue(promotion, out info))
				info = _promotions[GamePromotion.MultiplyXp];

			return info.data.HasIndicator(indicator);
		}

		/// <summary>
		/// Maps the integer part of the MultiplyXp multiplier to the two legacy promotions. Values
		/// 2, 4, 5 and 6 enable MultiplyXp; 3, 4 and 6 enable HigherMaxBet. So 4 enables both and 3
		/// only HigherMaxBet, and indicators must also be non-blank. The caller checks first that
		/// MultiplyXp exists.
		/// </summary>
		private bool CheckLegacyMultiplyXp(GamePromotion promotion)
		{
			var enabled = false;
			var multiplyXpPromo = GetData<MultiplyXpData>(GamePromotion.MultiplyXp);
			var multiplier = (int)multiplyXpPromo.multiplier;
			var hasIndicator = !string.IsNullOrWhiteSpace(multiplyXpPromo.promotionIndicators);

			switch (promotion)
			{
				case GamePromotion.MultiplyXp:
					enabled = multiplier == 2 || multiplier == 4 || multiplier == 5 || multiplier == 6;
					break;
				case GamePromotion.HigherMaxBet:
					enabled = multiplier == 3 || multiplier == 4 || multiplier == 6;
					break;
			}

			return enabled && hasIndicator;
		}
	}
}
