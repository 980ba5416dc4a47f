/*
 * Adjusts the five-in-a-row popup by remapping the icon id taken from a spin response. Id 1
 * becomes -1, and every other id passes through unchanged.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.LobbyScreen;
using JetBrains.Annotations;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.RegistrationReminders;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1035
{
    class AphroditesJackpotFiveInRowPopupComponent : FiveInRowPopupComponent
    {
        public AphroditesJackpotFiveInRowPopupComponent([NotNull] UIFactory uiFactory, [NotNull] CommandFactory commandFactory, [NotNull] RegistrationReminderService registrationReminderService, [NotNull] IGameContentProvider gameContentProvider, [NotNull] TooltipNotificationController tooltipNotificationController) : base(uiFactory, commandFactory, registrationReminderService, gameContentProvider, tooltipNotificationController)
        {
        }

        public override int GetIconId(SpinResponseEx response)
        {
            int iconId = base.GetIconId(response);
            // Only this one id is remapped; what the popup does with -1 is decided by the base
            // component.
            if (iconId == 1)
            {
                iconId = -1;
            }
            return iconId;
        }
    }
}
