/*
 * Configures the classic slot component set and then swaps in this game's reel sound model and
 * start-bonus components. The base configuration runs first, so the components being replaced are
 * already registered.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1002;

namespace VDS.Areas.MachineScreen.Slots.Game1056
{
    class RapidCash2Components : ClassicSlotComponents
    {
        public RapidCash2Components(ComponentFactory controllerContext) : base(controllerContext)
        { }

        protected override void Configure()
        {
            base.Configure();

            Replace<ReelSoundModelComponent, RapidCash2ReelSoundModelComponent>();
            Replace<StartBonusGameComponent, RapidCash2StartBonusGameComponent>();
        }
    }
}
