/*
 * Runs the deeplink flow as a child controller of the caller and turns its outcome into a
 * DeeplinkResult. A completed link is returned as it is, except a gifts link: that link first
 * opens the regular gift page and is reported only if the page asks for free spins. Every other
 * ending yields DeeplinkResult.Default.
 */
using System;
using System.Threading.Tasks;

using SOLMETOR.Arena;
using SOLMETOR.Areas.LobbyScreen.Gifts;
using SOLMETOR.Controllers.Events;

using Core;

using SF.Common.Controllers.Infra;
using SF.Common.UI;

using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Navigation.Events;

namespace BRITEVEX.Arena.Arena
{
	public class ProcessDeeplinksCommand : SF.Common.CommandBase
	{
		private readonly ControllerFactory _controllerFactory;
		private readonly IOverlayFactory _overlayFactory;
		private readonly CommandFactory _commandFactory;

		public ProcessDeeplinksCommand(ControllerFactory controllerFactory, IOverlayFactory overlayFactory, CommandFactory commandFactory)
		{
			_controllerFactory = controllerFactory;
			_overlayFactory = overlayFactory;
			_commandFactory = commandFactory;
		}

		public async Task<DeeplinkResult> Execute(ControllerBase controller, ArenaDestination backToLobbyDestination)
		{
			// The await lasts until the deeplinking controller ends, and IsCompleted decides
			// whether Result is used at all.
			OperationResult<DeeplinkResult> res = await controller.CreateAndAddController<DeeplinkingController, DeeplinkResult>(_controllerFactory, _overlayFactory, null, null, null, true);

			if (res.IsCompleted)
			{
				// A completed link is still dropped when the caller already has a destination
				// other than None or BackToLobbyTrigger.
				if (backToLobbyDestination != ArenaDestination.None && backToLobbyDestination != ArenaDestination.BackToLobbyTrigger)
				{
					return DeeplinkResult.Default;
				}

				if (res.Result.Type == DeeplinkResultType.OpenGifts)
				{
					OpenGiftPageCommand.OpenGiftPageResult gifts = await _commandFactory.Get<OpenGiftPageCommand>().Execute(controller, GiftPageType.Regular);
					// Only a free-spins outcome is passed on, carrying its amount; any other gift
					// outcome falls through to Default.
					if (gifts.Result == OpenGiftPageCommand.Result.OpenFreeSpins)
					{
						return new DeeplinkResult
						{
							Type = DeeplinkResultType.CollectFreeSpins,
							Value = gifts.FreeSpinsAmount
						};
					}
				}
				else
				{
					return res.Result;
				}
			}

			return DeeplinkResult.Default;
		}
	}
}
