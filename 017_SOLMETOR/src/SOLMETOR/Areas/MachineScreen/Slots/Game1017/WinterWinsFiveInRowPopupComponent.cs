/*
 * Replaces the five-in-a-row popup's icon lookup for this slot and keeps the rest of the base
 * component's popup behaviour.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.LobbyScreen;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.RegistrationReminders;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    public class WinterWinsFiveInRowPopupComponent:FiveInRowPopupComponent
    {
        public WinterWinsFiveInRowPopupComponent(UIFactory uiFactory,
            CommandFactory commandFactory,
            RegistrationReminderService registrationReminderService,
            IGameContentProvider gameContentProvider,
            TooltipNotificationController tooltipNotificationController)
            : base(uiFactory, commandFactory,registrationReminderService, gameContentProvider,tooltipNotificationController)
        {
        }

        /// <summary>
        /// Returns -1 for every response without reading it, so no icon id from the spin result is
        /// passed on.
        /// </summary>
        public override int GetIconId(SpinResponseEx response)
        {
            return -1;	
        }
    }
}
