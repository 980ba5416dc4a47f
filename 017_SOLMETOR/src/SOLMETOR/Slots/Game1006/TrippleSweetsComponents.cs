/*
 * Builds the component set for this slot on top of the default slot components. Six default
 * components are swapped for classic, rapid-fire or game-specific types, and free-spin, scatter
 * and reel-effect animation components are added.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Components.Animation;
using SOLMETOR.Areas.MachineScreen.Slots.Game1006;
using SOLMETOR.Slots.Game1003;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Slots.Game1006
{
    class TrippleSweetsComponents : DefaultSlotComponents
    {
        public TrippleSweetsComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            Replace<ReelEngineComponent, ClassicReelEngineComponent>();
            Replace<IconModelComponent, ClassicIconModelComponent>();
            Replace<ActionPlanBuilderComponent, ClassicActionPlanBuilderComponent>();
            // Reel configuration uses the rapid-fire type, while the engine, icon model, action
            // plan and icon rendering use the classic ones.
            Replace<ReelConfigComponent, RapidFireReelConfigComponent>();
            Replace<IconRenderObjectComponent, ClassicIconRenderObjectComponent>();
            Replace<ReelSoundModelComponent, TrippleSweetsReelSoundModelComponent>();
            Append<TrippleSweetsFreeSpinAnimationComponent>();
            Append<ScatterAnimationComponent>();
            Append<ReelsEffectComponent>();
        }
    }
}
