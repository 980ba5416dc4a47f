/*
 * Sets up this slot's component set. After the default configuration, it swaps in game-specific
 * and classic variants for reel config, icon model, action plan builder, icon enumerator, sound
 * model, reel engine and icon rendering, then appends a free-spin animation component and a reels
 * effect component.
 */
using SOLMETOR.Areas.Machine.Components;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
    internal class HippolytaComponents : DefaultSlotComponents
    {
        public HippolytaComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // Runs first, so the Replace and Append calls then adjust the set it builds.
            base.Configure();

            Replace<ReelConfigComponent, HippolytaReelConfigComponent>();
            Replace<IconModelComponent, HippolytaIconModelComponent>();
            Replace<ActionPlanBuilderComponent, HippolytaActionPlanBuilderComponent>();
            Replace<IconEnumeratorComponent, HippolytaIconEnumeratorComponent>();
            Replace<ReelSoundModelComponent, HippolytaSoundModelComponent>();
            Replace<ReelEngineComponent, ClassicReelEngineComponent>();
            Replace<IconRenderObjectComponent, ClassicIconRenderObjectComponent>();
            Replace<AnimIconRenderObjectComponent, ClassicAnimIconRenderObjectComponent>();

            Append<HippolytaFreeSpinAnimationComponent>();
            Append<ReelsEffectComponent>();
        }
    }
}
