/*
 * Keeps the five-in-a-row notification from appearing for scatter icons in this slot and leaves
 * every other icon to the base popup component.
 */
using System;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.LobbyScreen;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common;
using SF.Common.Utils;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Machines;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.RegistrationReminders;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1028
{
    class RapidFireJackpotFiveInRowPopupComponent : FiveInRowPopupComponent
    {
        public RapidFireJackpotFiveInRowPopupComponent(UIFactory uiFactory, CommandFactory commandFactory, RegistrationReminderService registrationReminderService, IGameContentProvider gameContentProvider, TooltipNotificationController tooltipNotificationController) : 
            base(uiFactory, commandFactory, registrationReminderService, gameContentProvider, tooltipNotificationController)
        {
        }

        protected override void ShowNotification(SpinResponseEx current, int iconId)
        {
            // IndexOf returns -1 only when iconId is not in ScatterIcons, so a scatter icon never
            // reaches the base notification.
            if (Params.ScatterIcons.IndexOf(iconId) == -1)
                base.ShowNotification(current, iconId);
        }
    }
}
