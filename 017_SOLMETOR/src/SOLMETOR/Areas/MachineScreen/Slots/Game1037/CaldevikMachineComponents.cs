/*
 * Builds the component set for this machine from the default slot components. It swaps in classic
 * versions of the icon model, reel engine, action plan builder and icon render objects, uses its
 * own reel config component, and appends a reels effect component.
 */
using SOLMETOR.Areas.Machine.Components;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1037
{
    internal class CaldevikMachineComponents : DefaultSlotComponents
    {
        public CaldevikMachineComponents(ComponentFactory controllerContext) : base(controllerContext) {}

        protected override void Configure()
        {
            // The default registrations are made first, and the Replace and Append calls below act
            // on them.
            base.Configure();
            Replace<ReelConfigComponent,         CaldevikMachineReelConfigComponent>   ();
            Replace<IconModelComponent,          ClassicIconModelComponent>          ();
            Replace<ReelEngineComponent,         ClassicReelEngineComponent>         ();
            Replace<ActionPlanBuilderComponent,  ClassicActionPlanBuilderComponent>     ();
            Replace<IconRenderObjectComponent,   ClassicIconRenderObjectComponent>  ();
            Replace<AnimIconRenderObjectComponent, ClassicAnimIconRenderObjectComponent>();
            Append<ReelsEffectComponent>();
        }
    }
}
