/*
 * Implements IOneReward with no effects: every task completes at once, no event is ever raised,
 * and the status values are constants. Given this, TrsService's first initialization attempt
 * succeeds and reads StatusId 1 with 0 status points.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evtero.Ext;
using BRITEVEX.Shared.TotalRewardsSocial.API.Responses;
using BRITEVEX.Shared.TrsPromo;

namespace BRITEVEX.Shared.TotalRewardsSocial.Communicator
{
	public class NotImplementedOneReward : IOneReward
	{
		public Task Initialize(string oneRewardUrl, string appKey, string userId, string sessionId, string currency, CancellationToken cancellationToken)
		{
			return TaskUtils.CompletedTask;
		}

		public Task Update(CancellationToken cancellationToken)
		{
			return TaskUtils.CompletedTask;
		}

		public Task RetriveOneRewardData(CancellationToken cancellationToken)
		{
			return TaskUtils.CompletedTask;
		}

		public Task ShowPopup(CancellationToken cancellationToken, string parameter = "")
		{
			return TaskUtils.CompletedTask;
		}

		public void ClosePopup()
		{
		}

		public int StatusId => 1;
		public double StatusPoints => 0;
		public event Action<int, int> StatusChanged = (a, b) => { };

		public event Action<OneRewardResponse> ResponseDataUpdated = (a) => { };
		public double GetStatusPointsUntilStatusUp(int statusId)
		{
			return -1;
		}

		public bool TrEnabled => false;
		/// <summary>
		/// A new empty list on every read, so items added to it are not kept.
		/// </summary>
		public List<TrsPromotionModel> OneRewardPromotions => new List<TrsPromotionModel>();
	}
}
