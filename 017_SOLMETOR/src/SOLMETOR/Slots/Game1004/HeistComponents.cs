/*
 * Builds the component set for the game 1004 Heist slot. Starting from the default slot
 * components, Configure swaps the reel engine, icon, action-plan, state-machine and enumerator
 * components for their Classic versions. It also puts in Heist versions of the reel config, bottom
 * panel and start-bonus components.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Slots.Game1004
{
	class HeistComponents : DefaultSlotComponents
	{
		public HeistComponents(ComponentFactory controllerContext)
			: base(controllerContext)
		{
		}

		protected override void Configure()
		{
			Replace<ReelEngineComponent, ClassicReelEngineComponent>();
			Replace<IconModelComponent, ClassicIconModelComponent>();
			Replace<ActionPlanBuilderComponent, ClassicActionPlanBuilderComponent>();
			Replace<ReelConfigComponent, HeistReelConfigComponent>();
			Replace<IconRenderObjectComponent, ClassicIconRenderObjectComponent>();
			Replace<AnimIconRenderObjectComponent, ClassicAnimIconRenderObjectComponent>();
			Replace<GameStateMachineComponent, ClassicGameStateMachineComponent>();
			Replace<IconEnumeratorComponent, ClassicIconEnumeratorComponent>();
			Replace<ClassicBottomPanelComponent, HeistBottomPanelComponent>();
			Replace<StartBonusGameComponent, HeistStartBonusGameComponent>();
			// ReelsEffectComponent is added to the set rather than replacing an existing
			// component.
			Append<ReelsEffectComponent>();
		}
	}
}
