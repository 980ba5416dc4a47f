/*
 * Client for a reward service. Initialize takes the service URL, app key, user, session and
 * currency, while Update and RetriveOneRewardData refresh the status and the promotions.
 * StatusChanged carries two ints, and every async call takes a cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BRITEVEX.Shared.TotalRewardsSocial.API.Responses;
using BRITEVEX.Shared.TrsPromo;

namespace BRITEVEX.Shared.TotalRewardsSocial.Communicator
{
    public interface IOneReward
    {
        event Action<int, int> StatusChanged;

        event Action<OneRewardResponse> ResponseDataUpdated;

        Task Initialize(string oneRewardUrl, string appKey, string userId, string sessionId, string currency, CancellationToken cancellationToken);

        Task Update(CancellationToken cancellationToken);

        Task RetriveOneRewardData(CancellationToken cancellationToken);

        /// <summary>
        /// parameter defaults to an empty string, and C# compiles that default into each call site.
        /// </summary>
        Task ShowPopup(CancellationToken cancellationToken, string parameter = "");

        void ClosePopup();

        int StatusId { get; }

        double StatusPoints { get; }

        double GetStatusPointsUntilStatusUp(int statusId);

        bool TrEnabled { get; }

        List<TrsPromotionModel> OneRewardPromotions { get; }
    }
}
