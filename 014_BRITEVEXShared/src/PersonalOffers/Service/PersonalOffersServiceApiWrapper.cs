/*
 * Thin adapter over the personal-offers server API that runs each call through a strategy
 * returning null on recoverable exceptions, then unwraps the response envelope. Each method
 * returns null for a failed call or missing data, so callers test a single null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Utils;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.PersonalOffers;
using BRITEVEX.Shared.Common;

namespace BRITEVEX.Shared.PersonalOffers.Service
{
    public class PersonalOffersServiceApiWrapper
    {
        private readonly IPersonalOffersServiceApi _api;
        private readonly ExecutionStrategies _executionStrategies;

        public PersonalOffersServiceApiWrapper(IPersonalOffersServiceApi api, ExecutionStrategies executionStrategies)
        {
            _api = api;
            _executionStrategies = executionStrategies;
        }

        public async Task<UserOffer[]> GetUserOffers()
        {
            var response = await Exec.AsyncBlock(() => _api.GetPersonalOffersInitialData()).With(func => _executionStrategies.ReturnOnRecoverableException(func, (UniformResponse<GetInitialDataResponse>)null)).Build();
            // Null when the call failed or the payload lacks the user data array; an empty array
            // is returned as it is.
            if (response == null || response.Data == null || response.Data.userInitalData == null)
            {
                return null;
            }

            return response.Data.userInitalData;
        }

        public async Task<GameOfferResponse> CheckActiveOffer()
        {
            var response = await Exec.AsyncBlock(() => _api.CheckActiveOffer()).With(func => _executionStrategies.ReturnOnRecoverableException(func, (UniformResponse<GameOfferResponse>)null)).Build();
            // A zero offer id or zero remaining seconds counts as no active offer, e.g. a response
            // with timeToFinishInSeconds 0.
            if (response == null || response.Data == null || response.Data.offerId == 0 ||
                response.Data.timeToFinishInSeconds == 0)
            {
                return null;
            }

            return response.Data;
        }

        /// <summary>
        /// Sends the trigger type and candidate IDs to HandleTriggeredEvent and applies the same
        /// null rules as CheckActiveOffer.
        /// </summary>
        public async Task<GameOfferResponse> TriggerOffer(TriggerType triggerType, IEnumerable<long> offerIds)
        {
            var response = await Exec.AsyncBlock(() => _api.HandleTriggeredEvent(triggerType, offerIds)).With(func => _executionStrategies.ReturnOnRecoverableException(func, (UniformResponse<GameOfferResponse>)null)).Build();
            if (response == null || response.Data == null || response.Data.offerId == 0 ||
                response.Data.timeToFinishInSeconds == 0)
            {
                return null;
            }

            return response.Data;
        }
    }
}
