/*
 * Decides which benefits a benefit container shows: starting from an empty default list, it adds
 * ThreeHrPower when the game session has that feature enabled, then passes the result to the
 * container.
 */
using DynamicConfig;

using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Loyalty;

using System.Linq;

namespace BRITEVEX.Shared.Benefits
{
    public class BenefitsUICustomizer
    {
        private static readonly BenefitType[] DefaultBenefits = { };

        private readonly GameSession _gameSession;

        public BenefitsUICustomizer(GameSession gameSession, IDynamicConfig dynamicConfig, LoyaltyService loyaltyService)
        {
            _gameSession = gameSession;
        }

        public void ApplyBenefits(IBenefitContainer benefitContainer)
        {
            var benefits = DefaultBenefits;

            if (_gameSession.IsFeatureEnabled(GameFeature.ThreeHrPower))
            {
                // With the feature on, the array holds exactly one entry; with it off, the empty
                // default array is passed as is.
                benefits = DefaultBenefits.Concat(new[] {BenefitType.ThreeHrPower}).ToArray();
            }

            benefitContainer.ApplyBenefits(benefits);
        }
    }
}
