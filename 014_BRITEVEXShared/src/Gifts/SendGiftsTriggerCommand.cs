/*
 * Opens the send-gift popup, preset to coins, for a trigger. It uses the same Facebook-login,
 * feature and cooldown gate as the invite command, but with the send-gifts timestamp and cooldown.
 */
using System;
using System.Threading.Tasks;

using SF.Common;
using SF.Common.Controllers.Infra;

using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Controller;

namespace BRITEVEX.Shared.Gifts
{
	public class SendGiftsTriggerCommand : CommandBase
	{
		readonly GameSession _gameSession;

		readonly ControllerFactory _controllerFactory;

		readonly IOverlayFactory _overlayFactory;

		readonly FriendsAndGiftsTriggerSettings _settings;

		public SendGiftsTriggerCommand(GameSession gameSession, ControllerFactory controllerFactory,
			IOverlayFactory overlayFactory, FriendsAndGiftsTriggerSettings settings)
		{
			_gameSession = gameSession;
			_controllerFactory = controllerFactory;
			_overlayFactory = overlayFactory;
			_settings = settings;
		}

		public async Task Execute(ControllerBase controller, SendGiftsTrigger trigger)
		{
			// A difference under SendGiftsCooldown, such as 5 hours against a 12-hour setting,
			// returns without showing anything.
			if (_gameSession.LoginMode != Communicator.Core.LoginMode.Facebook ||
				!_gameSession.Features.Contains(GameFeature.InviteFriendsSendGiftsTriggers) ||
				 (DateTime.Now - _settings.SendGiftsLastTimestamp) < _settings.SendGiftsCooldown)
				return;

			await
				controller.CreateAndAddController<SendGiftController, string[]>(_controllerFactory, _overlayFactory, c =>
				{
					// The gift type is fixed to coins here, and the popup also learns that this
					// trigger opened it.
					c.GiftType = CouponType.Coins;
					c.ForTrigger = true;
					c.Trigger = trigger;
				});
		}
	}
}
