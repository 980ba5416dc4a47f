/*
 * Builds the component set for game 1032 by starting from the classic slot set and swapping in
 * game-specific variants. Configure lets the base register its defaults first, then each Replace
 * call exchanges one classic component type for its Fruitnado counterpart, and a free-spin
 * animation component with no classic counterpart is appended at the end.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.MachineScreen.Slots.Game1032.StateMachine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    class FruitnadoComponents : ClassicSlotComponents
    {
        public FruitnadoComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // The base registrations come first so that the Replace calls below have classic
            // entries to swap.
            base.Configure();
            Replace<ClassicReelEngineComponent, FruitnadoReelEngineComponent>();
            Replace<RegularSpinAnimationComponent, FruitnadoRegularSpinAnimationComponent>();
            Replace<ClassicActionPlanBuilderComponent, FruitnadoActionPlanBuilderComponent>();
            Replace<ClassicBottomPanelComponent, FruitnadoBottomPanelComponent>();
            Replace<ClassicReelConfigComponent, FruitnadoReelConfigComponent>();
            Replace<ReelSoundModelComponent, FruitnadoSoundModelComponent>();
            Replace<ClassicGameStateMachineComponent, FruitnadoStateMachineComponent>();
            Replace<FiveInRowPopupComponent, FruitnadoFiveInRowPopupComponent>();
            Replace<ClassicIconModelComponent, FruitnadoIconModelComponent>();
            Replace<ClassicIconRenderObjectComponent, FruitnadoIconRenderObjectComponent>();
            Replace<ClassicAnimIconRenderObjectComponent, FruitnadoAnimIconRenderObjectComponent>();
            Append<FruitnadoFreeSpinAnimationComponent>();
        }
    }
}
