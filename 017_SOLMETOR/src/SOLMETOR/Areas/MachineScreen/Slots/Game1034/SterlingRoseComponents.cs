/*
 * Builds the component set for this slot game. It takes the classic slot configuration and swaps
 * nine of its components for game-specific ones, including a bottom panel from another game's
 * namespace. It then appends a free-spin animation component.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	internal class SterlingRoseComponents : ClassicSlotComponents
	{
		public SterlingRoseComponents(ComponentFactory controllerContext) : base(controllerContext)
		{
		}

		protected override void Configure()
		{
			// Runs first so that the classic components exist when the Replace calls below swap
			// them out.
			base.Configure();
			Replace<ClassicActionPlanBuilderComponent, SterlingRoseActionPlanBuilderComponent>();
			Replace<ClassicReelEngineComponent, SterlingRoseReelEngineComponent>();
			Replace<BonusAnimationComponent, SterlingRoseBonusAnimationComponent>();
			Replace<ClassicIconModelComponent, SterlingRoseIconModelComponent>();
			Replace<ClassicBottomPanelComponent, HeistBottomPanelComponent>();
			Replace<ClassicIconEnumeratorComponent, SterlingRoseIconEnumeratorComponent>();
			Replace<RegularSpinAnimationComponent, SterlingRoseRegularSpinAnimationComponent>();
			Replace<ReelSoundModelComponent, SterlingRoseSoundModelComponent>();
			Replace<StartBonusGameComponent, SterlingRoseStartBonusGameComponent>();
			Append<SterlingRoseFreeSpinAnimationComponent>();
		}
	}
}
