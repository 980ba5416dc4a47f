/*
 * Builds this game's component set on top of the classic slot components. It swaps in the game's
 * action plan builder, icon enumerator, bottom panel, bonus start and spin animation components.
 * It then appends a decorations component and the jackpot component that several of these rely on.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{
    internal class RubyGoldComponents : ClassicSlotComponents
    {
        public RubyGoldComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            // The classic registrations are made first, and the Replace and Append calls below
            // then act on that set.
            base.Configure();

            Replace<ClassicActionPlanBuilderComponent, RubyGoldActionPlanBuilderComponent>();
            Replace<ClassicIconEnumeratorComponent, RubyGoldIconEnumeratorComponent>();
            Replace<ClassicBottomPanelComponent, HeistBottomPanelComponent>();
            Replace<StartBonusGameComponent, RubyGoldStartBonusGameComponent>();
            Replace<ClassicBottomPanelComponent, RubyGoldBottomPanelComponent>();
            Replace<RegularSpinAnimationComponent, RubyGoldRegularSpinAnimationComponent>();
            Replace<StartBonusGameComponent, RubyGoldStartBonusGameComponent>();
            Append<MachineDecorationsComponent>();
            // RubyGoldEndBonusCommand takes this jackpot component as a constructor dependency.
            Append<RubyGoldJackpotComponent>();
        }
    }
}
