/*
 * Piggy bank state. It raises GoalReached with a double, tracks whether the popup and the info
 * tooltip were shown, refreshes its data and fetches a payment token. Initialize is synchronous,
 * while CompleteInitialize is awaitable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SF.Common.UI;

namespace BRITEVEX.Shared.PiggyBank.Service
{
    public interface IPiggyBankService
    {    
        event Action <double> GoalReached;

        bool IsPiggyBankPopupShown { get; }
        
        bool IsPiggyBankInfoTooltipShown { get; }
        
        void Initialize();
        
        Task CompleteInitialize();
        
        Task MarkPiggyBankPopupShown(IViewContext viewContext, CancellationToken stopToken);
        
        void MarkPiggyBankInfoTooltipShown();
        
        Task RefreshPiggyBank();

        Task<string> GetPiggyBankPaymentToken();
    }
}
