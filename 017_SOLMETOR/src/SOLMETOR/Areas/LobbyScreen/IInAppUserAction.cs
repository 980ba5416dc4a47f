using System.Threading;
using System.Threading.Tasks;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared.Payments.Model;

namespace SOLMETOR.Areas.LobbyScreen
{
    public interface IInAppUserAction
    {
        Task<bool> OpenBuyCoins(ControllerBase controller, TransactionSourceType transactionSourceType, CancellationToken token);
    }
}
