/*
 * Asynchronous calls for a bonus of a given BonusType: fetching its values, spinning it, and
 * collecting it by bonus id.
 */
using BRITEVEX.Shared.Analytics;
using System.Threading.Tasks;

namespace BRITEVEX.Shared.API.Bonus
{
    public interface IMegaBonusApi
    {
        Task<CollectMegaBonusResponse> CollectMegaBonus(bool isPageLiked, long bonusId, BonusType bonusType);
        Task<SpinMegaBonusResponse> SpinMegaBonus(BonusType bonusType);
        Task<MegaBonusValuesResponse> GetMegaBonus(BonusType bonusType);
    }
}
