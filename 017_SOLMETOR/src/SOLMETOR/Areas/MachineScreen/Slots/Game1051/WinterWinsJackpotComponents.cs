/*
 * Builds this slot's component set from everything the base WinterWins set configures, then
 * appends the jackpot component, so base.Configure must run first.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1017;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1051
{
    internal class WinterWinsJackpotComponents : WinterWinsSlotComponents
    {
        public WinterWinsJackpotComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();

            Append<WinterWinsJackpotComponent>();
        }
    }
}
