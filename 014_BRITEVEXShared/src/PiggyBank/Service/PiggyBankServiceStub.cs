/*
 * Implements IPiggyBankService with no server calls or state: both flags always read true, so
 * popup and tooltip count as already seen. Its async methods return completed tasks, and
 * GoalReached is never raised.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Evtero.Ext;
using SF.Common.UI;

namespace BRITEVEX.Shared.PiggyBank.Service
{
    public class PiggyBankServiceStub : IPiggyBankService
    {
        public bool IsPiggyBankPopupShown { get { return true; } }
        public bool IsPiggyBankInfoTooltipShown
        {
            get
            {
                return true;
            }
        }

        public void Initialize()
        {
        }

        public Task CompleteInitialize()
        {
            return TaskUtils.CompletedTask;
        }

        public Task MarkPiggyBankPopupShown(IViewContext viewContext, CancellationToken stopToken)
        {
            return TaskUtils.CompletedTask;
        }

        public void MarkPiggyBankInfoTooltipShown()
        {
        }

        public Task RefreshPiggyBank()
        {
            return TaskUtils.CompletedTask;
        }

        public Task<string> GetPiggyBankPaymentToken()
        {
            // Requesting a payment token is not supported here and always throws, so callers must
            // not reach the purchase path with this implementation.
            throw new InvalidOperationException();
        }

        public event Action<double> GoalReached = a => { };
    }
}
