/*
 * Piggy bank calls: read its state, get a payment token for it, and mark its popup as shown.
 */
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.PiggyBank;

namespace BRITEVEX.Shared.API
{
    public interface IPiggyBankServiceApi
    {
        Task<GetPiggyBankResponse> GetPiggyBank();
        Task<GetPiggyBankPaymentTokenResponse> GetPiggyBankPaymentToken(); 
        Task<MarkPiggyBankPopupShownResponse> MarkPiggyBankPopupShown();

    }
}
