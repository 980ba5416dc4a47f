/*
 * Builds the classic slot component set, then swaps its reel-config component for the
 * PearlsOfDragon one; everything else is inherited unchanged.
 */
using SOLMETOR.Areas.Machine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1048
{
    class PearlsOfDragonComponents : ClassicSlotComponents
    {
        public PearlsOfDragonComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();

            Replace<ClassicReelConfigComponent, PearlsOfDragonReelsConfigComponent>();
        }
    }

}
