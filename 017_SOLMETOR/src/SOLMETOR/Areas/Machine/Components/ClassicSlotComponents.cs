/*
 * Builds the classic slot's component set. It starts from the default set, swaps eight default
 * components for their classic subclasses, and adds a reels effect component.
 */
using SOLMETOR.Areas.Machine.Components;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Resources;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Areas.Machine.Components
{
    internal class ClassicSlotComponents : DefaultSlotComponents
    {
        public ClassicSlotComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // The defaults are configured first so the Replace calls below act on them.
            base.Configure();

            Replace<ReelConfigComponent, ClassicReelConfigComponent>();
            Replace<GameStateMachineComponent, ClassicGameStateMachineComponent>();
            Replace<IconEnumeratorComponent, ClassicIconEnumeratorComponent>();
            Replace<IconModelComponent, ClassicIconModelComponent>();
            Replace<ReelEngineComponent, ClassicReelEngineComponent>();
			Replace<ActionPlanBuilderComponent, ClassicActionPlanBuilderComponent>();
            Replace<IconRenderObjectComponent, ClassicIconRenderObjectComponent>();
            Replace<AnimIconRenderObjectComponent, ClassicAnimIconRenderObjectComponent>();
            
            // The only component added rather than swapped.
            Append<ReelsEffectComponent>();
        }
    }
}
