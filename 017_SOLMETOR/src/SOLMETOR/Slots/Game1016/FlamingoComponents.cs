/*
 * Uses the classic slot component set for this game, adding only the machine decorations component
 * after the base configuration.
 */
using SOLMETOR.Areas.Machine.Components;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1016
{
    class FlamingoComponents : ClassicSlotComponents
    {
        public FlamingoComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            Append<MachineDecorationsComponent>();
        }
    }
}
