/*
 * Opens the coin-purchase page for the lobby. It first dispatches a LobbyTutorialEvent carrying
 * false up the controller hierarchy, then runs the payment-page command and hands back that
 * command's task, so the caller can await its boolean result.
 */
using SOLMETOR.Areas.Generic;
using SOLMETOR.Areas.MachineScreen.Events;
using Core.Controllers.Infra.Events;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Payments.Model;
using System.Threading.Tasks;
using BRITEVEX.Shared.Common.Views;
using SF.Common.UI;
using System.Threading;

namespace SOLMETOR.Areas.PaymentPage
{
	public class SOLMETORInAppUserAction : SOLMETOR.Areas.LobbyScreen.IInAppUserAction
	{
		private readonly OpenPaymentPageCommand _openPaymentPageCommand;

		public SOLMETORInAppUserAction(CommandFactory commandFactory)
		{
			// Resolved once here and reused on every call to OpenBuyCoins.
			_openPaymentPageCommand = commandFactory.Get<OpenPaymentPageCommand>();
		}

		public Task<bool> OpenBuyCoins(ControllerBase controller, TransactionSourceType transactionSourceType, CancellationToken token)
		{
			// Dispatched before the command runs, so listeners receive it before the page opens.
			controller.DispatchBubblingEvent(new LobbyTutorialEvent(false));

			return _openPaymentPageCommand.Execute(controller, transactionSourceType, token, applicationState: ApplicationState.LoadingFinished);
		}
	}
}
