/*
 * Piggy bank state: balance, cap, goal, creation timestamp and whether its popup was shown.
 */
namespace BRITEVEX.Shared.API.Model.PiggyBank
{
    public class GetPiggyBankResponse
    {
        public double balance;
        public double piggyCap;
        public bool isPiggyBankPopupShown;
        public long bankCreationTimestamp;
        public double goal;
        
    }
}
