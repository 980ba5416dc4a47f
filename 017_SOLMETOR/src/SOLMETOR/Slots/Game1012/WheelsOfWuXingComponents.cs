/*
 * Builds this game's component set from the classic slot configuration. After the base setup it
 * swaps in a game-specific reel sound model, a bottom panel component from the Heist namespace and
 * a custom bonus-start component.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1012
{
    class WheelsOfWuXingComponents : ClassicSlotComponents
    {
        public WheelsOfWuXingComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            Replace<ReelSoundModelComponent, WheelsOfWuXingSoundModelComponents>();
            Replace<ClassicBottomPanelComponent, HeistBottomPanelComponent>();
            Replace<StartBonusGameComponent, WheelsOfWuXingStartBonusGameComponent>();
        }
    }
}
