/*
 * Opens the invite-friends popup for a trigger, but only for Facebook logins with the triggers
 * feature enabled and once the invite cooldown since the stored timestamp has passed.
 */
using System;
using System.Threading.Tasks;

using SF.Common;
using SF.Common.Controllers.Infra;

using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Controller;

namespace BRITEVEX.Shared.Gifts
{

	public class InviteFriendsTriggerCommand : CommandBase
	{
		readonly GameSession _gameSession;

		readonly ControllerFactory _controllerFactory;

		readonly IOverlayFactory _overlayFactory;

		readonly FriendsAndGiftsTriggerSettings _settings;

		public InviteFriendsTriggerCommand(GameSession gameSession, ControllerFactory controllerFactory,
				IOverlayFactory overlayFactory, FriendsAndGiftsTriggerSettings settings)
		{
			_gameSession = gameSession;
			_controllerFactory = controllerFactory;
			_overlayFactory = overlayFactory;
			_settings = settings;
		}

		public async Task Execute(ControllerBase controller, InviteFriendsTrigger trigger)
		{
			// Any one failing condition returns without a popup; for example, with a 24-hour
			// cooldown and a timestamp 23 hours back, the elapsed 23 hours is below the cooldown
			// and nothing opens.
			if (_gameSession.LoginMode != Communicator.Core.LoginMode.Facebook ||
				!_gameSession.Features.Contains(GameFeature.InviteFriendsSendGiftsTriggers) ||
				(DateTime.Now - _settings.InviteFriendsLastTimestamp) < _settings.InviteFriendsCooldown)
				return;

			// The popup is flagged as trigger-driven and handed the trigger before it is added.
			await controller.CreateAndAddController<InviteFriendsPopupController, string[]>(_controllerFactory,
				_overlayFactory, c =>
				{
					c.ForTrigger = true;
					c.Trigger = trigger;
				});
		}
	}
}
