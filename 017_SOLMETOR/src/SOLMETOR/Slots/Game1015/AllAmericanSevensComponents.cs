/*
 * Derives this game's component set from the TrippleSweets configuration. It keeps what that setup
 * registers but replaces its free-spin animation and reel sound model with this game's versions.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Slots.Game1006;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1015
{
    class AllAmericanSevensComponents : TrippleSweetsComponents
    {
        public AllAmericanSevensComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            Replace<TrippleSweetsFreeSpinAnimationComponent, AllAmericanSevensFreeSpinAnimationComponent>();
            Replace<ReelSoundModelComponent, AllAmericanSevensReelSoundModelComponent>();
        }
    }
}
