/*
 * Adjusts the five-in-a-row popup for this machine so that it never reports an icon: every spin
 * response yields -1. Construction passes each injected service unchanged to the base popup
 * component.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.LobbyScreen;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.RegistrationReminders;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
	public class FruitnadoFiveInRowPopupComponent : FiveInRowPopupComponent
	{
		public FruitnadoFiveInRowPopupComponent(UIFactory uiFactory, CommandFactory commandFactory, RegistrationReminderService registrationReminderService, IGameContentProvider gameContentProvider, TooltipNotificationController tooltipNotificationController)
			: base(uiFactory, commandFactory, registrationReminderService, gameContentProvider, tooltipNotificationController)
		{
		}

		public override int GetIconId(SpinResponseEx response)
		{
			return -1;
		}
	}
}
