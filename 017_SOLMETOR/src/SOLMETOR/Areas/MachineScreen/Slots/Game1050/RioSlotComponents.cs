/*
 * Builds on the classic slot components: it swaps in the Rio action-plan builder and sound model,
 * then appends the Rio jackpot component to the inherited set.
 */
using SOLMETOR.Areas.Machine.Components;
using BRITEVEX.Machines.Controllers;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1050
{
    class RioSlotComponents : ClassicSlotComponents
    {
        public RioSlotComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();

            Replace<ClassicActionPlanBuilderComponent, RioSlotActionPlanBuilderComponent>();
            Replace<ReelSoundModelComponent, RioSlotSoundModelComponent>();
            Append<RioSlotJackpotComponent>();
        }
    }
}
