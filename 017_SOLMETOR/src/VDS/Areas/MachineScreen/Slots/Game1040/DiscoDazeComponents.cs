/*
 * Assembles this slot's component set. It starts from the classic slot configuration, swaps in
 * Disco Daze versions of the icon model, sounds, bonus animation, icon enumerator, action plan
 * builder and start-bonus components, uses the Heist bottom panel, and appends a jackpot
 * component.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;

using SOLMETOR.Areas.MachineScreen.Slots.Game1004;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
 class DiscoDazeComponents : ClassicSlotComponents
    {
        public DiscoDazeComponents(ComponentFactory controllerContext)
            : base(controllerContext)
        {
        }
        protected override void Configure()
        {
            // Runs before the replacements so they apply on top of the classic configuration.
            base.Configure();
            Replace<ClassicIconModelComponent, DiscoDazeIconModelComponent>();
            Replace<ReelSoundModelComponent, DiscoDazeSoundModelComponent>();
            Replace<BonusAnimationComponent, DiscoBonusAnimationComponent>();
            Replace<ClassicIconEnumeratorComponent, DiscoDazeIconEnumeratorComponent>();
            Replace<ClassicBottomPanelComponent, HeistBottomPanelComponent>();
            Replace<ClassicActionPlanBuilderComponent, DiscoDazeActionPlanBuilderComponent>();
            Replace<StartBonusGameComponent, DiscoDazeStartBonusGameComponent>();
            Append<DiscoDazeJackpotComponent>();
        }
    }
}
