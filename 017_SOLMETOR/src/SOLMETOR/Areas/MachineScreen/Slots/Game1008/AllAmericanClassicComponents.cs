/*
 * Sets up the All American Classic slot's components: the classic slot's standard set, with the
 * reel sound component swapped for this game's version.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Infra;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1008
{
    class AllAmericanClassicComponents : ClassicSlotComponents
    {
        public AllAmericanClassicComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            Replace<ReelSoundModelComponent, AllAmericanClassicReelSoundModelComponent>();
        }
    }
}
