/*
 * Reply carrying a single payment token string for the piggy bank.
 */
namespace BRITEVEX.Shared.API.Model.PiggyBank
{
    public class GetPiggyBankPaymentTokenResponse
    {
        public string token;
    }
}
